namespace SpinFire.IO.Data.Utilities
{
    /// <summary>
    /// Defaults that the markup data start from.
    /// </summary>
    public static class ConstantManager
    {
        /// <summary>
        /// The line width of a new 2D markup shape.
        /// </summary>
        public const double DefaultStrokeThickness = 1.0;
    }
}
