using System;
using System.Windows;

namespace SpinFire.Controls.Utilities
{
    public static partial class DockingManagerUtilities
    {
        /// <summary>Runs the action now when the element is loaded, else once, when it has loaded.</summary>
        public static void DoAfterLoaded(FrameworkElement element, Action action)
        {
            if (element.IsLoaded)
            {
                action();
                return;
            }

            RoutedEventHandler handler = null;
            handler = (sender, e) =>
            {
                element.Loaded -= handler;
                action();
            };
            element.Loaded += handler;
        }
    }
}
