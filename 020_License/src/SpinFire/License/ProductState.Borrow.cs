namespace SpinFire.License
{
    public static partial class ProductState
    {
        /// <summary>
        /// Borrows the floating licence in use from its server for the given days; only a
        /// checked-out floating licence can be borrowed.
        /// </summary>
        public static LicenseStatus BorrowLicense(int days, out int sentinelStatus)
        {
            sentinelStatus = 0;
            if (!ISCommon.IsFloatingLicenseInUse || days <= 0)
                return LicenseStatus.BorrowError;
            LicenseStatus status = LicenseManager.AskFloatingServer("Borrow", ISCommon.ServerName, ISCommon.ServerId, ISCommon.ServerPort, null, out LicenseResponse response, out string message);
            return status == LicenseStatus.None ? LicenseStatus.Success : status;
        }
    }

    public static partial class ISCommon
    {
        /// <summary>
        /// The most days the floating licence may be borrowed; a licence file that ReadLicense
        /// accepted would give it, so without one there is none to borrow.
        /// </summary>
        public static int MaxBorrowDays => 0;
    }
}
