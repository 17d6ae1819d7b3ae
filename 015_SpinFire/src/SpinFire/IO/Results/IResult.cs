namespace SpinFire.IO.Results
{
    /// <summary>
    /// A simple interface that is required for all operation results
    /// </summary>
    /// <remarks>
    /// Operation results should always be strict and standardized on all code levels therefore
    /// all naming content or layout is in the same format everywhere
    /// </remarks>
    public interface IResult
    {
        /// <summary>
        /// Current status of operation
        /// </summary>
        IOStatus Status { get; }
        /// <summary>
        /// Error message of relevant to status
        /// </summary>
        string ErrorMessage { get; }
    }
}
