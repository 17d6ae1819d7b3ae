namespace SpinFire.IO.Centro.Results
{
    using Core.Diagnostics;
    using System;
    using System.Xml.Serialization;

    /// <summary>
    /// Contains data about the result of an operation.
    /// </summary>
    /// <typeparam name="T"> This should be a serializable type. </typeparam>
    [XmlRoot("OperationResult")]
    public sealed partial class OperationResult<T>
    {
        /// <summary>
        /// Data about failure due to an exception being thrown.
        /// </summary>
        [XmlElement("ErrorData")]
        public ErrorData ErrorData { get; set; }

        /// <summary>
        /// The return value of the operation.
        /// </summary>
        [XmlElement("ReturnValue")]
        public T ReturnValue { get; set; }

        /// <summary>
        /// Indicates if the operation was completed successfully.
        /// </summary>
        [XmlIgnore]
        public Boolean IsSuccess => (ReturnValue != null) && ErrorData.IsEmpty;

        /// <summary>
        /// Both parameters are optional, so this also covers a result that holds only error data or
        /// only a value.
        /// </summary>
        public OperationResult(T returnValue = default(T), ErrorData errorData = default(ErrorData))
        {
            ReturnValue = returnValue;
            ErrorData = errorData;
        }

        /// <summary>
        /// Parameterless constructor kept for XML serialization, which needs one; it leaves the
        /// same defaults as the optional-argument constructor.
        /// </summary>
        public OperationResult()
        {
            ReturnValue = default(T);
            ErrorData = default(ErrorData);
        }
    }
}
