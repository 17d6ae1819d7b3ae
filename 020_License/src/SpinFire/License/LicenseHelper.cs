using System;
using System.Collections.Generic;
using System.Threading;

namespace SpinFire.License
{
    /// <summary>
    /// The licence as the options' Activation page shows and changes it; details come from
    /// ISCommon.
    /// </summary>
    public sealed partial class LicenseHelper
    {
        public static LicenseHelper Instance { get; } = new LicenseHelper();

        private LicenseHelper()
        {
        }

        /// <summary>
        /// Whether the portable edition runs licensed.
        /// </summary>
        public static bool IsPortableLicensed => LicenseManager.IsApplicationLicensed;

        /// <summary>
        /// Builds handed out for testing carry a trial; this build is not one.
        /// </summary>
        public bool IsTestBuild => false;

        public LicenseStatus LicenseStatus => LicenseManager.IsApplicationLicensed ? LicenseStatus.Valid : LicenseManager.Status;

        public LicenseType LicenseType => ISCommon.LicenseType;

        /// <summary>
        /// Without a licence the program only reads (reader mode).
        /// </summary>
        public bool IsReadOnly => !LicenseManager.IsApplicationLicensed;

        public string SeatId => ISCommon.Seat;

        public string MachineId => ISCommon.ComputerId;

        public string LicensedTo => ISCommon.UserName;

        public DateTime? TrialExpiryUtc => LicenseState.EvaluationEndDate;

        public DateTime? LicenseExpiryUtc => ToExpiry(ISCommon.ExpirationDateType, ISCommon.ExpirationDate);

        public DateTime? MaintenanceExpiryUtc => ToExpiry(ISCommon.MaintenanceDateType, ISCommon.MaintenanceExpirationDate);

        public DateTime LicenseMaintenanceExpiration => MaintenanceExpiryUtc.GetValueOrDefault();

        public string LicenseServerIP => ISCommon.ServerName;

        public string LicenseServerId => ISCommon.ServerId;

        public string LicenseServerPort => ISCommon.ServerPort;

        public string ProxyServerAddress => ISCommon.ProxyServerAddress;

        private static DateTime? ToExpiry(EndDataMode mode, DateTime? date)
        {
            switch (mode)
            {
                case EndDataMode.Forever:
                    return DateTimeZero.Forever;
                case EndDataMode.Input:
                    return date;
                default:
                    return DateTimeZero.AtRisk;
            }
        }

        public LicenseStatus ReadLicenseFile(string path, out int errorCode)
        {
            return LicenseManager.ReadLicense(path, out errorCode);
        }

        public void Deactivate()
        {
            LicenseManager.Deactivate();
        }

        public LicenseStatus ActivateFloating(string serverName, string serverId, string serverPort, CancellationTokenSource cancellationTokenSource, out int status)
        {
            status = 0;
            return LicenseManager.CheckoutFloating(serverName, serverId, serverPort, cancellationTokenSource, out string message);
        }

        public LicenseStatus GetServerStatus(string serverName, string serverId, string serverPort, out int port, out int maxLicenses, out List<FloatingLicenseUserItem> licensePacks, out int status)
        {
            LicenseStatus result = LicenseManager.GetServerStatus(serverName, serverId, serverPort, out int available, out maxLicenses, out List<FloatingLicenseUserItem> licenses, out status);
            int.TryParse(serverPort, out port);
            licensePacks = licenses;
            return result;
        }
    }
}
