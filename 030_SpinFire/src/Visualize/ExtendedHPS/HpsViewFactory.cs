/*
 * Static entry point for HpsViewModel objects. Each Create overload forwards to the
 * IHpsViewFactory in ViewFactory, which the static constructor sets to a private default that
 * calls the matching HpsViewModel constructor.
 */
using System;

using HPS;

using SpinFire.Common.Interfaces;

namespace SpinFire.Visualize.ExtendedHPS;

public static class HpsViewFactory
{
    static HpsViewFactory()
    {
        _factory = new DefaultViewFactory();
    }

    private static IHpsViewFactory _factory;

    /// <summary>
    /// The internal setter lets this assembly swap the factory for the whole process. Assigning
    /// null makes every Create call throw.
    /// </summary>
    internal static IHpsViewFactory ViewFactory
    {
        get => _factory;
        set => _factory = value;
    }

    public static HpsViewModel Create() => ViewFactory.CreateModel();
    public static HpsViewModel Create(View view) => ViewFactory.CreateModel(view);
    public static HpsViewModel Create(String name) => ViewFactory.CreateModel(name);

    private class DefaultViewFactory : IHpsViewFactory
    {
        public HpsViewModel CreateModel() => new();
        public HpsViewModel CreateModel(View view) => new(view);
        public HpsViewModel CreateModel(String name) => new(name);
    }
}
