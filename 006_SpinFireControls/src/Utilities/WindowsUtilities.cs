/*
 * Helpers for native windows of the current process, called through PInvoke.NativeMethods. They
 * read a window title, close modal-framed windows owned by the process main window, and compute or
 * apply a position just inside a window next to its first ExtendedWindowsFormsHost. They also read
 * mouse positions relative to that host and climb the parent chain to find a window by class name.
 * MoveWindowToLeftTopPosition builds on CalculateLeftTopPosition and clamps the result to the
 * working area of the parent window's screen.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Interop;
using Xceed.Wpf.Toolkit.Core.Utilities;
using Window = System.Windows.Window;

namespace SpinFire.Controls.Utilities
{
    public static class WindowsUtilities
    {
        /// <summary>
        /// Win32 values used below: the close message, the style index for GetWindowLongPtr, and
        /// the modal-frame style bit.
        /// </summary>
        private const uint WM_CLOSE = 0x0010;
        private const int GWL_STYLE = -16;
        private const ulong DS_MODALFRAME = 0x80;

        public static string GetWindowTitle(nint windowHandle)
        {
            // The title is read into a 1024-character buffer, so a longer title comes back cut
            // off. A window without a title gives an empty string.
            StringBuilder builder = new StringBuilder(1024);
            PInvoke.NativeMethods.GetWindowTextW(windowHandle, builder, builder.Capacity);

            return builder.ToString();
        }

        public static void CloseChildWindows()
        {
            // Handles are only collected during enumeration and closed afterwards, so no window is
            // closed while the enumeration runs.
            List<nint> handles = new();
            if (PInvoke.NativeMethods.EnumChildWindows(
                (currentHandle, mainWindowHandle) =>
                {
                    // Returning true from the callback keeps the enumeration going. Each check
                    // below skips a window rather than stopping.
                    if (!PInvoke.NativeMethods.IsWindowVisible(currentHandle))
                    {
                        return true;
                    }

                    if (string.IsNullOrEmpty(GetWindowTitle(currentHandle)))
                    {
                        return true;
                    }

                    IntPtr parentHandle = PInvoke.NativeMethods.GetParent(currentHandle);
                    // The main window handle passed into the call must be the window's direct
                    // parent; windows nested deeper are skipped.
                    if (parentHandle == IntPtr.Zero || parentHandle != mainWindowHandle)
                    {
                        return true;
                    }

                    if ((PInvoke.NativeMethods.GetWindowLongPtr(currentHandle, GWL_STYLE) & DS_MODALFRAME) != DS_MODALFRAME)
                    {
                        return true;
                    }

                    handles.Add(currentHandle);

                    return true;
                },
                System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle))
            {
                // The collected windows are closed only when the enumeration call reports success.
                foreach (IntPtr handle in handles)
                {
                    PInvoke.NativeMethods.SendNotifyMessageW(handle, WM_CLOSE, IntPtr.Zero, IntPtr.Zero);
                }
            }
        }

        public static Point CalculateLeftTopPosition(
            Window mainWindow, out System.Windows.Forms.Screen windowScreen, bool isTabHeaderVisible = true)
        {
            windowScreen = null;
            if (mainWindow == null)
            {
                return new Point(0d, 0d);
            }

            // The offset stays at (0,0) when the window contains no ExtendedWindowsFormsHost.
            Point sprocketsControlPosition = new Point(0d, 0d);
            var sprocketsControl =
                VisualTreeHelperEx.FindDescendantByType<
                    ExtendedWindowsFormsHost.ExtendedWindowsFormsHost>(
                    mainWindow);
            if (sprocketsControl != null)
            {
                // A null target gives the host's top-left corner relative to the root of its
                // visual tree.
                sprocketsControlPosition =
                    sprocketsControl.TranslatePoint(new Point(0d, 0d), null);
            }

            IntPtr handle = new WindowInteropHelper(mainWindow).Handle;
            windowScreen = System.Windows.Forms.Screen.FromHandle(handle);

            PInvoke.NativeMethods.GetWindowRect(handle, out PInvoke.NativeMethods.WindowPosition windowRectangle);

            // Example: a window rectangle with left 100 and a host offset X of 10 gives left 112.
            // With the tab header hidden, top uses 2 instead of the host's Y, so a top of 50 gives
            // 54.
            double left = windowRectangle.Left + sprocketsControlPosition.X + 2;
            double top =
                windowRectangle.Top + (isTabHeaderVisible ? sprocketsControlPosition.Y : 2) + 2;

            return new Point(left, top);
        }

        public static Point MoveWindowToLeftTopPosition(
            Window window, Window parentWindow, out System.Windows.Forms.Screen parentWindowScreen, bool isTabHeaderVisible = true)
        {
            if (window == null || parentWindow == null)
            {
                parentWindowScreen = null;
                return new Point(0d, 0d);
            }

            Point position =
                CalculateLeftTopPosition(parentWindow, out parentWindowScreen, isTabHeaderVisible);
            if (parentWindowScreen == null)
            {
                return position;
            }

            // Failures produce different results. InvalidOperationException and OverflowException
            // return the computed position without moving the window. Any other exception moves
            // the window to the raw, unclamped position.
            try
            {
                // With a zero size or a zero scale factor, the position is returned without
                // clamping and the window is not moved.
                if (window.Width <= 0 || window.Height <= 0 || Math.Abs(VisualUtilities.XFactor) < double.Epsilon
                    || Math.Abs(VisualUtilities.YFactor) < double.Epsilon)
                {
                    return position;
                }

                // Sizes are scaled by the VisualUtilities factors before they are compared with
                // the working area, and never go below the scaled minimum size.
                double windowWidth = Math.Max(
                    Math.Min(window.Width * VisualUtilities.XFactor, double.MaxValue), window.MinWidth * VisualUtilities.XFactor);
                double windowHeight = Math.Max(
                    Math.Min(window.Height * VisualUtilities.YFactor, double.MaxValue), window.MinHeight * VisualUtilities.YFactor);

                var screen = parentWindowScreen.WorkingArea;
                // Example: a working area from 0 to 1920, a window 800 wide and a position X of
                // 1500 give left 1120. A position left of the area is moved to its left edge.
                double targetLeft = Math.Max(Math.Min(position.X, screen.Right - windowWidth), screen.Left);
                double targetTop = Math.Max(Math.Min(position.Y, screen.Bottom - windowHeight), screen.Top);

                // Converted back by dividing by the same factors, and rounded to four decimals
                // before being stored.
                window.Left = Math.Round(targetLeft / VisualUtilities.XFactor, 4);
                window.Top = Math.Round(targetTop / VisualUtilities.YFactor, 4);

                return new Point(window.Left, window.Top);
            }
            catch(InvalidOperationException)
            {
                return position;
            }
            catch(OverflowException)
            {
                return position;
            }
            catch(Exception)
            {
                window.Left = position.X;
                window.Top = position.Y;

                return new Point(window.Left, window.Top);
            }
        }

        /// <summary>
        /// Both extensions return the mouse position in the host's coordinates. This one reads it
        /// from a mouse event, and the next one reads the current mouse state.
        /// </summary>
        public static Point GetPosition(
            this ExtendedWindowsFormsHost.ExtendedWindowsFormsHost sprocketsControl,
            System.Windows.Input.MouseEventArgs e)
        {
            return e.GetPosition(sprocketsControl);
        }

        public static Point GetMousePosition(
            this ExtendedWindowsFormsHost.ExtendedWindowsFormsHost sprocketsControl)
        {
            return System.Windows.Input.Mouse.GetPosition(sprocketsControl);
        }
        public static nint GetParentWindowByClassName(IntPtr windowHandle, string className)
        {
            // The search starts above the given window, so the window itself is never matched.
            // Class names are compared without regard to case. It returns zero when the top is
            // reached or when GetClassName returns zero.
            IntPtr parentHandle = PInvoke.NativeMethods.GetParent(windowHandle);
            if (parentHandle != IntPtr.Zero)
            {
                StringBuilder builder = new StringBuilder(256);
                if (PInvoke.NativeMethods.GetClassName(parentHandle, builder, builder.Capacity) != default)
                {
                    if (string.Compare(builder.ToString(), className, StringComparison.OrdinalIgnoreCase) != 0)
                    {
                        return GetParentWindowByClassName(parentHandle, className);
                    }

                    return parentHandle;
                }
            }

            return IntPtr.Zero;
        }
    }
}
