namespace SpinFire.IO.Results
{
    /// <summary>
    /// A enumerated status of an io operation
    /// </summary>
    public enum IOStatus
    {
        /// <summary>
        /// The operation was successful
        /// </summary>
        NoError,
        /// <summary>
        /// The runtime engine has not been initialized
        /// </summary>
        RuntimeUninitialized,
        /// <summary>
        /// The incoming file was not found
        /// </summary>
        FileNotFound,
        /// <summary>
        /// Import/Export model does not match the requested file scenario
        /// </summary>
        ImporterTypeError,
        /// <summary>
        /// Import error
        /// </summary>
        ImportError,
        /// <summary>
        /// Export error
        /// </summary>
        ExportError,
        /// <summary>
        /// License is not valid or missing
        /// </summary>
        LicenseError,
        /// <summary>
        /// The file does not appear to be save correctly on the file system
        /// </summary>
        ShatteredFileError,
        /// <summary>
        /// Single file could not be retrieved
        /// </summary>
        DownloadFileError
    }
}
