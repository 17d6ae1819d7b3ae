using SpinFire.Controls.PInvoke;
using System;
using System.Diagnostics.CodeAnalysis;

namespace SpinFire.Controls.Utilities
{
    public static class DPIAwarenessUtilities
    {
        /// <summary>
        /// Only ever switches the current thread to unaware; for any other parent context the
        /// thread is left as it is.
        /// </summary>
        public static void ConfigureThreadDPIAwarenessMode(IntPtr parentWindowHandle)
        {
            if (Environment.OSVersion.Version < new Version(10, 0, 14393))
            {
                // Per-monitor-aware thread DPI awareness support added in Windows 10, version 1607
                return;
            }

            // A thread that mismatches the parent's awareness would scale its child windows
            // differently from that parent.
            if (User32.GetWindowDpiAwarenessContext(parentWindowHandle) == User32.DpiAwarenessContext.Unaware)
            {
                // Make sure current thread matches parent window DPI awareness to ensure proper
                // DPI scaling when we're parenting a window belonging to another process
                User32.SetThreadDpiAwarenessContext(User32.DpiAwarenessContext.Unaware);
            }
        }
    }
}
