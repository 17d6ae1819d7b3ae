/*
 * Keeps a registry of collapsed windows and stacks them upward from the bottom left of the primary
 * screen. Add places each new window above those already stacked, using a running offset built
 * from their heights. Remove takes a window out and moves the collapsed windows above it down by
 * its height. While a window is registered and collapsed, its moves are recorded in its
 * WindowLocation entry.
 */
using SpinFire.Controls.Interfaces;
using System;
using System.Collections.Generic;
using System.Windows;

namespace SpinFire.Common.MinimizableWindow
{
    public class MinimizableWindowsHandler
    {
        #region Private

        private readonly Dictionary<IMinimizableWindow, WindowLocation> windows;
        private readonly double defaultMarginX;
        private readonly double defaultMarginY;

        private double restoredOffsetY;

        #endregion

        #region Event handlers

        private void OnWindowLocationChanged(object sender, EventArgs args)
        {
            if (!(sender is IMinimizableWindow window) || !window.IsMinimized)
            {
                return;
            }

            // The sender is registered, because this handler is attached in Add and detached in
            // Remove.
            var oldLocation = windows[window];
            oldLocation.LocationX = window.X;
            oldLocation.LocationY = window.Y;
        }

        public void Add(IMinimizableWindow window)
        {
            // Duplicate adds are ignored so that a window's height is not counted twice in the
            // offset.
            if (windows.ContainsKey(window))
            {
                return;
            }

            windows.Add(window, new WindowLocation(window));
            restoredOffsetY += window.Height;

            window.X = defaultMarginX;
            // With 39-high strips and a screen height of 1040, defaultMarginY is 1024, so the
            // first strip lands at Y 985 and the second at 946.
            window.Y = defaultMarginY - restoredOffsetY;

            window.LocationChanged += OnWindowLocationChanged;
        }

        public void Remove(IMinimizableWindow window)
        {
            if (!windows.ContainsKey(window))
            {
                return;
            }
            
            // Reads the window's current Height, which must match the height counted in Add for
            // the offset to stay right.
            restoredOffsetY -= window.Height;
            windows.Remove(window);
            // Collapsed windows stacked above the removed one move down to close the gap.
            foreach (var other in windows.Keys)
            {
                // A lower Y is higher on screen, so this picks the collapsed windows stacked above
                // the removed one.
                if (other.IsMinimized && other.Y < window.Y)
                {
                    other.Y += window.Height;
                }
            }
            window.LocationChanged -= OnWindowLocationChanged;
        }

        #endregion

        public MinimizableWindowsHandler()
        {
            windows = new Dictionary<IMinimizableWindow, WindowLocation>();
            defaultMarginX = 0.0;
            // Base line of the stack, 16 units above the primary screen's maximized height.
            defaultMarginY = SystemParameters.MaximizedPrimaryScreenHeight - 16;
        }

        #region Private types

        /// <summary>
        /// Mutable record of a window's last known collapsed position, updated by
        /// OnWindowLocationChanged.
        /// </summary>
        private class WindowLocation
        {
            #region Properties

            public double LocationX { get; set; }
            public double LocationY { get; set; }

            #endregion

            public override string ToString()
            {
                return $"{LocationX}, {LocationY}";
            }

            public WindowLocation(IMinimizableWindow window)
            {
                LocationX = window.X;
                LocationY = window.Y;
            }
        }

        #endregion
    }
}
