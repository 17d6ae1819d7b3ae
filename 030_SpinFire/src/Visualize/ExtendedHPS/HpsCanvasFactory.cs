/*
 * Static entry point for building HpsCanvasModel objects: each Create overload forwards to
 * whichever IHpsCanvasFactory is held in CanvasFactory. The static constructor installs the
 * private DefaultCanvasFactory, which only calls the matching HpsCanvasModel constructor. Code
 * inside this assembly can swap in another factory through the internal setter.
 */
using System;

using HPS;

using SpinFire.Common.Interfaces;

namespace SpinFire.Visualize.ExtendedHPS;

public static class HpsCanvasFactory
{
    static HpsCanvasFactory()
    {
        _factory = new DefaultCanvasFactory();
    }

    private static IHpsCanvasFactory _factory;

    /// <summary>
    /// The replacement is shared by every caller in the process. Assigning null makes every later
    /// Create call throw NullReferenceException.
    /// </summary>
    internal static IHpsCanvasFactory CanvasFactory
    {
        get => _factory;
        set => _factory = value;
    }

    public static HpsCanvasModel Create() => CanvasFactory.CreateModel();
    public static HpsCanvasModel Create(Canvas canvas) => CanvasFactory.CreateModel(canvas);
    public static HpsCanvasModel Create(WindowKey windowKey) => CanvasFactory.CreateModel(windowKey);
    public static HpsCanvasModel Create(IntPtr windowHandle, String name, ApplicationWindowOptionsKit options)
        => CanvasFactory.CreateModel(windowHandle, name, options);

    private class DefaultCanvasFactory : IHpsCanvasFactory
    {
        public HpsCanvasModel CreateModel() => new();
        public HpsCanvasModel CreateModel(Canvas canvas) => new(canvas);
        public HpsCanvasModel CreateModel(WindowKey windowKey) => new(windowKey);
        public HpsCanvasModel CreateModel(IntPtr windowHandle, String name, ApplicationWindowOptionsKit options)
            => new(windowHandle, name, options);
    }
}
