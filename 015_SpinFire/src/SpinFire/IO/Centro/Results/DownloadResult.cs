/*
 * Records the outcome of a download as an immutable IResult: status, destination path, a log and
 * an error message, all fixed by the constructor and exposed read-only.
 */
namespace SpinFire.IO.Centro.Results
{
    using IO.Results;
    using System;

    public sealed class DownloadResult : IResult
    {
        private readonly IOStatus mStatus;
        private readonly String mDestinationPath;
        private readonly String mLog;
        private readonly String mErrorMessage;

        public IOStatus Status => mStatus;
        public String DestinationPath => mDestinationPath;

        public String Log => mLog;
        public String ErrorMessage => mErrorMessage;

        /// <summary>
        /// The arguments are stored as given, with no checks, so null values pass straight through.
        /// </summary>
        public DownloadResult(IOStatus status, String destinationPath, String log, String errorMessage)
        {
            this.mStatus = status;
            this.mDestinationPath = destinationPath;
            this.mLog = log;
            this.mErrorMessage = errorMessage;
        }
    }
}
