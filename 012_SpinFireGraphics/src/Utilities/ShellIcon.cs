using System;
using System.Drawing;
using System.Runtime.InteropServices;
using SpinFire.Controls.PInvoke;

// Icons from the Windows shell, in the namespace its callers (Library, Viewer) import it from;
// the shell declarations it calls are Controls' PInvoke.
namespace SpinFire.Graphics.Utilities
{
    /// <summary>
    /// Icons from the Windows shell: a file's, folder's or drive's icon, or an icon of a system
    /// library by index. Each returned icon is a copy the caller disposes; the shell's handle is
    /// released at once. Without Windows the shell calls fail (DllNotFoundException).
    /// </summary>
    public static class ShellIcon
    {
        private const uint SHGFI_ICON = 0x100;
        private const uint SHGFI_LARGEICON = 0x0;
        private const uint SHGFI_SMALLICON = 0x1;

        /// <summary>The shell's icon for the path: the small one for widths up to 16, else the large one; null when the shell has none.</summary>
        public static Icon GetIcon(string path, int width)
        {
            var shFileInfo = new NativeMethods.SHFILEINFO();
            uint flags = SHGFI_ICON | (width <= 16 ? SHGFI_SMALLICON : SHGFI_LARGEICON);
            if (NativeMethods.SHGetFileInfo(path, 0, ref shFileInfo, (uint)Marshal.SizeOf(shFileInfo), flags) == IntPtr.Zero)
                return null;
            return CopyAndDestroy(shFileInfo.hIcon);
        }

        /// <summary>The icon at the index in a library such as shell32.dll, large or small; null when there is none.</summary>
        public static Icon ExtractIconByIndex(string fileName, int index, bool largeIcon)
        {
            var large = new IntPtr[1];
            var small = new IntPtr[1];
            if (ExtractIconEx(fileName, index, large, small, 1) == 0)
                return null;
            DestroyIcon(largeIcon ? small[0] : large[0]);
            return CopyAndDestroy(largeIcon ? large[0] : small[0]);
        }

        private static Icon CopyAndDestroy(IntPtr handle)
        {
            if (handle == IntPtr.Zero)
                return null;
            try
            {
                using (var icon = Icon.FromHandle(handle))
                    return (Icon)icon.Clone();
            }
            finally
            {
                DestroyIcon(handle);
            }
        }

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        private static extern uint ExtractIconEx(string lpszFile, int nIconIndex, IntPtr[] phiconLarge, IntPtr[] phiconSmall, uint nIcons);

        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool DestroyIcon(IntPtr hIcon);
    }
}
