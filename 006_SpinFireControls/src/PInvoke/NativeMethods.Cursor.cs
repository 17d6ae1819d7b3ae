using System.Runtime.InteropServices;

namespace SpinFire.Controls.PInvoke
{
    public static partial class NativeMethods
    {
        /// <summary>The cursor's position in screen coordinates (user32).</summary>
        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool GetCursorPos(ref POINT lpPoint);
    }
}
