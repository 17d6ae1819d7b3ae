namespace SpinFire.IO.Centro.Interfaces
{
    /// <summary>
    /// A simple interface providing key access to required database properties
    /// </summary>
    public interface IArangoDoc
    {
        /// <summary>
        /// Unique document identifier
        /// </summary>
        string Id { get; set; }
        /// <summary>
        /// Unique document key
        /// </summary>
        string Key { get; set; }
        /// <summary>
        /// Document revision
        /// </summary>
        string Revision { get; set; }
    }
}
