namespace SpinFire.License
{
    /// <summary>
    /// Represents the various status codes returned when performing license operations.
    /// </summary>
    public enum LicenseStatus : int
    {
        /// <summary>
        /// No error. The operation completed successfully.
        /// </summary>
        NoError,

        /// <summary>
        /// The license file was not found.
        /// </summary>
        FileNotFound,

        /// <summary>
        /// The license file is invalid or corrupted.
        /// </summary>
        InvalidLicenseFile,

        /// <summary>
        /// The specified seat ID is invalid.
        /// </summary>
        InvalidSeatId,

        /// <summary>
        /// The configuration code is invalid.
        /// </summary>
        InvalidConfigurationCode,

        /// <summary>
        /// The floating license file is not present.
        /// </summary>
        FloatingLicenseFileNotPresent,

        /// <summary>
        /// The license key code is invalid.
        /// </summary>
        InvalidKeyCode,

        /// <summary>
        /// The company name in the license is invalid.
        /// </summary>
        InvalidCompanyName,

        /// <summary>
        /// The license has expired.
        /// </summary>
        Expired,

        /// <summary>
        /// The application version is not supported by this license.
        /// </summary>
        VersionNotSupported,

        /// <summary>
        /// The license maintenance period has expired.
        /// </summary>
        OutOfMaintenance,

        /// <summary>
        /// License activation failed.
        /// </summary>
        ActivationFailed,

        /// <summary>
        /// Unable to create the license file.
        /// </summary>
        CouldNotCreateLicenseFile,

        /// <summary>
        /// Unable to connect to the license server.
        /// </summary>
        CouldNotConnectToServer,

        /// <summary>
        /// All floating licenses are currently in use.
        /// </summary>
        AllFloatingLicensesInUse,

        /// <summary>
        /// Failed to check out a floating license.
        /// </summary>
        CouldNotCheckoutLicense,

        /// <summary>
        /// License borrow operation failed.
        /// </summary>
        BorrowFailed,

        /// <summary>
        /// Failed to return a borrowed license.
        /// </summary>
        BorrowReturnFailed,

        /// <summary>
        /// Seat transfer is required.
        /// </summary>
        SeatTransferRequired,

        /// <summary>
        /// Seat transfer operation failed.
        /// </summary>
        SeatTransferFailed,

        /// <summary>
        /// Activation was cancelled.
        /// </summary>
        ActivationCancelled,

        /// <summary>
        /// Requested borrow duration exceeds the maximum allowed.
        /// </summary>
        LicenseBorrowTooLong,

        /// <summary>
        /// License borrowing is not permitted.
        /// </summary>
        LicenseBorrowingExcluded,

        /// <summary>
        /// No licenses are available to borrow.
        /// </summary>
        NoLicensesToBorrow,

        /// <summary>
        /// Proxy authentication is required.
        /// </summary>
        ProxyAuthenticationRequired,
    }
}
