// Stand-in for System.Windows.Interactivity (not served by any registry), written from the callers
// in this repository: a behavior serves one element (its AssociatedObject) and has the hooks for being
// attached and detached; nothing in the build attaches one.
using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace System.Windows.Interactivity
{
    public abstract class Behavior : Animatable
    {
        private DependencyObject associatedObject;

        internal Behavior()
        {
        }

        protected DependencyObject AssociatedObjectCore => associatedObject;

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }

        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(GetType());
        }
    }

    /// <summary>A behavior for elements of type T.</summary>
    public abstract class Behavior<T> : Behavior where T : DependencyObject
    {
        protected T AssociatedObject => (T)AssociatedObjectCore;
    }
}
