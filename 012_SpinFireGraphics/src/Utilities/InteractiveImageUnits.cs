namespace SpinFire.Graphics.Utilities
{
    /// <summary>
    ///     Enumerates units that can be selected when working with interactive images.
    /// </summary>
    public enum InteractiveImageUnits
    {
        /// <summary>
        /// Explicit values are not contiguous, so code must not treat them as an index.
        /// </summary>
        Pixels = 0,
        Centimeters = 2,
        Inches = 10
    }
}
