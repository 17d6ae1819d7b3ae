namespace SpinFire.License
{
    /// <summary>
    /// The licence the running program holds, as the main window takes, returns and shows it.
    /// </summary>
    public static partial class ProductState
    {
        public static bool IsLicensed => LicenseManager.IsApplicationLicensed;

        /// <summary>
        /// True while the program runs without a licence (reader mode).
        /// </summary>
        public static bool IsFreeMode()
        {
            return !LicenseManager.IsApplicationLicensed;
        }

        /// <summary>
        /// Takes the licence again: a floating one from its server, otherwise the licence read.
        /// </summary>
        public static LicenseStatus GetLicense(out int sentinelStatus)
        {
            sentinelStatus = 0;
            if (ISCommon.LicenseType == LicenseType.Floating)
                return LicenseManager.CheckoutFloating(ISCommon.ServerName, ISCommon.ServerId, ISCommon.ServerPort, null, out string message);
            return LicenseManager.IsApplicationLicensed ? LicenseStatus.Success : LicenseManager.Status;
        }

        /// <summary>
        /// Returns a floating licence to its server; only a checked-out licence can be returned.
        /// </summary>
        public static LicenseStatus ReturnLicense(out int sentinelStatus)
        {
            sentinelStatus = 0;
            if (!ISCommon.IsFloatingLicenseInUse)
                return LicenseStatus.ReturnError;
            LicenseStatus status = LicenseManager.AskFloatingServer("Return", ISCommon.ServerName, ISCommon.ServerId, ISCommon.ServerPort, null, out LicenseResponse response, out string message);
            return status == LicenseStatus.None ? LicenseStatus.Success : status;
        }

        public static LicenseStatus ReturnLockedLicense(out int sentinelStatus)
        {
            return ReturnLicense(out sentinelStatus);
        }
    }
}
