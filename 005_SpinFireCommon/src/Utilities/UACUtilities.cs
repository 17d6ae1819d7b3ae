using System;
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
    }
}
