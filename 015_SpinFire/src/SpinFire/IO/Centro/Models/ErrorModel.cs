namespace SpinFire.IO.Centro.Models
{
    using System;

    /// <summary>
    /// Error and error description data recieved from a thrown exception from the server.
    /// </summary>
    public sealed class ErrorModel
    {
        /// <summary>
        /// Description of the error that was encountered on the server.
        /// </summary>
        private String mError;

        /// <summary>
        /// Detailed information about the error
        /// </summary>
        private String mDescription;

        /// <summary>
        /// Error number
        /// </summary>
        private Int32 mErrorCode;

        /// <summary>
        /// Stack trace for the error
        /// </summary>
        private String mStackTrace;

        [Newtonsoft.Json.JsonProperty(PropertyName = "error")]
        public String Error
        {
            get => mError;
            set => mError = value;
        }

        [Newtonsoft.Json.JsonProperty(PropertyName = "error_description")]
        public String Description
        {
            get => mDescription;
            set => mDescription = value;
        }

        [Newtonsoft.Json.JsonProperty(PropertyName = "error_code")]
        public Int32 ErrorCode
        {
            get => mErrorCode;
            set => mErrorCode = value;
        }

        [Newtonsoft.Json.JsonProperty(PropertyName = "stack_trace")]
        public String StackTrace
        {
            get => mStackTrace;
            set => mStackTrace = value;
        }

        /// <summary>
        /// Example: Error "invalid_grant" with ErrorCode 0 and no description gives "invalid_grant
        /// (0)".
        /// </summary>
        public override string ToString()
        {
            String basicDescription = string.Format("{0} ({1})", Error, ErrorCode);
            // The description is appended on a new line only when it contains more than
            // whitespace.
            if (!string.IsNullOrWhiteSpace(Description))
                return basicDescription + Environment.NewLine + Description;
            else
                return basicDescription;
        }
    }
}
