using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security.Principal;

namespace SpinFire.Common.Utilities
{
    /// <summary>
    /// Tells whether the process runs with administrator rights (elevated).
    /// </summary>
    public static class UACUtilities
    {
        private static bool? _isProcessElevated;

        /// <summary>
        /// Read once per process; false where the identity cannot be read.
        /// </summary>
        public static bool IsProcessElevated
        {
            get
            {
                if (!_isProcessElevated.HasValue)
                {
                    try
                    {
                        using (var identity = WindowsIdentity.GetCurrent())
                        {
                            _isProcessElevated = new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator);
                        }
                    }
                    catch (Exception)
                    {
                        _isProcessElevated = false;
                    }
                }

                return _isProcessElevated.Value;
            }
        }

        /// <summary>
        /// Whether another process runs elevated, read from its token; the given default when the
        /// token cannot be read (no access, process gone, or no Windows).
        /// </summary>
        public static bool IsElevated(Process process, bool defaultValue)
        {
            const uint TOKEN_QUERY = 0x0008;
            const int TokenElevation = 20;
            IntPtr token = IntPtr.Zero;
            try
            {
                if (!OpenProcessToken(process.Handle, TOKEN_QUERY, out token))
                    return defaultValue;
                return GetTokenInformation(token, TokenElevation, out int elevation, sizeof(int), out _) ? elevation != 0 : defaultValue;
            }
            catch (Exception)
            {
                return defaultValue;
            }
            finally
            {
                if (token != IntPtr.Zero)
                    CloseHandle(token);
            }
        }

        [DllImport("advapi32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool OpenProcessToken(IntPtr processHandle, uint desiredAccess, out IntPtr tokenHandle);

        [DllImport("advapi32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool GetTokenInformation(IntPtr tokenHandle, int tokenInformationClass, out int tokenInformation, int tokenInformationLength, out int returnLength);

        [DllImport("kernel32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool CloseHandle(IntPtr handle);
    }
}
