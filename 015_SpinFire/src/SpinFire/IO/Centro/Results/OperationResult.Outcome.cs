namespace SpinFire.IO.Centro.Results
{
    using System.Xml.Serialization;

    public sealed partial class OperationResult<T>
    {
        /// <summary>
        /// The outcome as a step reports it to the user (the main window's save to Centro sets it
        /// step by step), next to the return value and error data.
        /// </summary>
        [XmlIgnore]
        public bool Success { get; set; }

        /// <summary>
        /// The text shown to the user for that outcome.
        /// </summary>
        [XmlIgnore]
        public string Message { get; set; }
    }
}
