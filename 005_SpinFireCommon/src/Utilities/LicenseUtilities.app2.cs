using System.Collections.Generic;
using SpinFire.License;

namespace SpinFire.Common.Utilities
{
    public static partial class LicenseUtilities
    {
        /// <summary>
        /// Asks the floating-licence server how many licences it serves and how many are in use,
        /// and by whom (the seats it lists carry no user details, so that list stays empty).
        /// </summary>
        public static LicenseStatus GetLicenseServerStatus(string serverId, string serverName, string serverPort, out int served, out int inUse, out List<FloatingLicenseUserItem> users, out int error)
        {
            LicenseStatus status = ISCommon.SeatStatusRequest(serverName, serverId, serverPort, out served, out inUse, out List<FloatingLicenseSeatInfo> seats, out error);
            users = new List<FloatingLicenseUserItem>();
            return status;
        }
    }
}
