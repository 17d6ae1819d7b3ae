using System;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using SpinFire.Controls.PInvoke;

namespace SpinFire.Workspace.Views
{
    /// <summary>
    /// Hosts the viewer process's main window: the window becomes a child window of this element,
    /// which WPF then moves and sizes with the layout.
    /// </summary>
    public class ViewerWindowHost : HwndHost
    {
        private const uint WS_CHILD = 0x40000000;
        private const uint WS_VISIBLE = 0x10000000;
        private readonly IntPtr _viewerWindowHandle;

        public ViewerWindowHost(IntPtr viewerWindowHandle)
        {
            _viewerWindowHandle = viewerWindowHandle;
        }

        protected override HandleRef BuildWindowCore(HandleRef hwndParent)
        {
            NativeMethods.SetWindowLong(_viewerWindowHandle, (int)NativeMethods.WindowLongIndex.GWL_STYLE, WS_CHILD | WS_VISIBLE);
            WindowNativeMethods.SetParent(_viewerWindowHandle, hwndParent.Handle);
            return new HandleRef(this, _viewerWindowHandle);
        }

        /// <summary>
        /// The window belongs to the viewer process, which closes it itself.
        /// </summary>
        protected override void DestroyWindowCore(HandleRef hwnd)
        {
        }
    }
}
