using System;
using System.Runtime.InteropServices;

namespace SpinFire.Controls.Utilities
{
    /// <summary>
    /// Opens the Windows Explorer properties sheet of a file or folder (shell32's
    /// SHObjectProperties); it fails where there is no Windows shell.
    /// </summary>
    public static class ShellProperties
    {
        private const uint SHOP_FILEPATH = 0x2;

        [DllImport("shell32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool SHObjectProperties(IntPtr hwnd, uint shopObjectType, string pszObjectName, string pszPropertyPage);

        public static bool ShowPathProperties(string path)
        {
            return SHObjectProperties(IntPtr.Zero, SHOP_FILEPATH, path, null);
        }
    }
}
