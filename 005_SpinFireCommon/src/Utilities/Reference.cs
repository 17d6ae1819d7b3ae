namespace SpinFire.Common.Utilities
{
    /// <summary>
    /// Reference returns a struct passed as a pointer
    /// </summary>
    public class Reference<T> where T:struct
    {
        /// <summary>
        /// Reference value
        /// </summary>
        public T Value { get; set; }

        /// <summary>
        /// Reference constructor
        /// </summary>
        /// <param name="value">reference value</param>
        public Reference(T value)
        {
            // The value is stored as a copy of the struct, so later changes reach other holders
            // only through this object.
            Value = value;
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public Reference()
        {

        }
    }
}
