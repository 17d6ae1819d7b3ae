/*
 * Caches display scaling values for the application: the main window's device transform factors,
 * pixels per typographic point taken from the screen DPI, and pixels per device-independent pixel.
 * Each value is computed on its first read and reused until ClearFactors resets all of them.
 * FindVisualChildren is a separate extension method that walks the visual tree lazily and yields
 * elements of a given type.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Media;

using static SpinFire.Controls.PInvoke.NativeMethods;

namespace SpinFire.Controls.Utilities
{
    public static class VisualUtilities
    {
        private static double? _xFactor;
        private static double? _yFactor;
        private static float? _pixelsPerPoint;
        private static double? _pixelsPerDip;

        public static double XFactor
        {
            get
            {
                // M11 is the horizontal device scale, for example 1.5 at 144 DPI. When no
                // composition target is available, nothing is cached, 1 is returned, and the
                // lookup is tried again on the next read.
                if (!_xFactor.HasValue)
                {
                    CompositionTarget compositionTarget = GetCompositionTarget();
                    if (compositionTarget != null)
                        _xFactor = compositionTarget.TransformToDevice.M11;
                }

                return _xFactor ?? 1;
            }
        }

        public static double YFactor
        {
            get
            {
                if (!_yFactor.HasValue)
                {
                    CompositionTarget compositionTarget = GetCompositionTarget();
                    if (compositionTarget != null)
                        _yFactor = compositionTarget.TransformToDevice.M22;
                }

                return _yFactor ?? 1;
            }
        }

        public static float PixelsPerPoint
        {
            get
            {
                if (!_pixelsPerPoint.HasValue)
                {
                    // The device DPI divided by 72 points per inch gives the pixel-to-point ratio
                    // that we can then use to scale all measures.
                    float ppp;
                    using (Graphics g = Graphics.FromHwnd(System.IntPtr.Zero))
                    {
                        // 88 is LOGPIXELSX (graphics-related constant).
                        ppp = GetDeviceCaps(g.GetHdc(), 88);
                    }

                    // At 96 DPI this gives 96 / 72 = 1.333 pixels per point.
                    _pixelsPerPoint = ppp / 72.0f;
                }

                return _pixelsPerPoint.Value;
            }
        }

        public static double PixelsPerDip
        {
            get
            {
                // Reads the DPI of the main window, so Application.Current and its MainWindow must
                // exist on the first read.
                if (!_pixelsPerDip.HasValue)
                    _pixelsPerDip = VisualTreeHelper.GetDpi(Application.Current.MainWindow).PixelsPerDip;

                return _pixelsPerDip.Value;
            }
        }

        private static CompositionTarget GetCompositionTarget()
        {
            // CheckAccess limits the lookup to the application's UI thread; on any other thread
            // null is returned and XFactor and YFactor fall back to 1.
            if (Application.Current != null &&
                Application.Current.CheckAccess() &&
                Application.Current.MainWindow != null)
            {
                PresentationSource presentationSource =
                    PresentationSource.FromVisual(Application.Current.MainWindow);
                if (presentationSource != null)
                    return presentationSource.CompositionTarget;
            }

            return null;
        }
        // Force eventual changes in the monitor to take effect.
        public static void ClearFactors()
        {
            // Each property recomputes its value from the current display on its next read.
            _xFactor = null;
            _yFactor = null;
            _pixelsPerPoint = null;
            _pixelsPerDip = null;
        }
        /// <summary>
        /// Yields matches depth first, each child before its own descendants, at any depth. The
        /// starting element itself is never yielded, and a null start yields nothing.
        /// </summary>
        public static IEnumerable<T> FindVisualChildren<T>(this DependencyObject dependencyObject) where T : DependencyObject
        {
            if (dependencyObject != null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(dependencyObject); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(dependencyObject, i);

                    if (child is T dependencyObjectByType)
                        yield return dependencyObjectByType;

                    foreach (T childOfChild in FindVisualChildren<T>(child))
                        yield return childOfChild;
                }
            }
        }
    }
}
