using System;
using System.Runtime.InteropServices;

namespace SpinFire.Controls.PInvoke.Functions
{
    /// <summary>A hook procedure for SetWindowsHookEx.</summary>
    public delegate int WindowHookProc(int code, IntPtr wParam, IntPtr lParam);

    /// <summary>Reads native structures from pointers handed to hook procedures.</summary>
    public static class PointerMarshaller
    {
        public static T PtrToStructure<T>(IntPtr pointer) where T : struct
        {
            return (T)Marshal.PtrToStructure(pointer, typeof(T));
        }
    }
}
