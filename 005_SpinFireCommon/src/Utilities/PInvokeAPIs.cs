using System.Runtime.InteropServices;

namespace SpinFire.Common.Utilities
{
    /// <summary>
    /// The Win32 system metrics that ApplicationProperties reads.
    /// </summary>
    public enum SystemMetric
    {
        SM_SERVERR2 = 89
    }

    /// <summary>
    /// Win32 calls of the common part (User32); they fail where there is no Windows.
    /// </summary>
    public static class PInvokeAPIs
    {
        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool GetSystemMetrics(SystemMetric metric);
    }
}
