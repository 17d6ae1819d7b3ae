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

        // Names the callers across the program use for the statuses above. One meaning keeps one
        // value, so callers written against either name agree.

        /// <summary>
        /// No error (callers' names for NoError: an operation succeeded, a licence is valid or full).
        /// </summary>
        None = NoError,
        Success = NoError,
        Successful = NoError,
        Ok = NoError,
        Valid = NoError,
        ValidGood = NoError,
        Full = NoError,

        /// <summary>
        /// The licence file is invalid.
        /// </summary>
        Invalid = InvalidLicenseFile,

        /// <summary>
        /// The license server could not be reached.
        /// </summary>
        ConnectionError = CouldNotConnectToServer,

        /// <summary>
        /// No floating licence is free on the server.
        /// </summary>
        NoLicenseAvailable = AllFloatingLicensesInUse,
        Locked = AllFloatingLicensesInUse,

        /// <summary>
        /// A floating licence could not be checked out at startup.
        /// </summary>
        FloatingLicenseStartupFailure = CouldNotCheckoutLicense,

        BorrowError = BorrowFailed,
        ReturnError = BorrowReturnFailed,
        BorrowedTooLong = LicenseBorrowTooLong,
        BorrowingExcluded = LicenseBorrowingExcluded,

        /// <summary>
        /// The seat is active on another machine and must be transferred first.
        /// </summary>
        TransferRequired = SeatTransferRequired,
        SeatAlreadyInUse = SeatTransferRequired,

        ProxyAuthenticationFailed = ProxyAuthenticationRequired,

        /// <summary>
        /// The license server answered with an error; its status window tells more.
        /// </summary>
        LicenseServerError,
        LicenseServerStatus = LicenseServerError,

        /// <summary>
        /// The license server is reachable but not ready to serve licences.
        /// </summary>
        ServerNotReady,
    }
}
