namespace SpinFire.Graphics.Models.Markups
{
    /// <summary>
    /// Fixed sizes the markups and their previews share.
    /// </summary>
    public static class MarkupModelConstants
    {
        /// <summary>Width of a thin line in points (world units of a 2D sheet): half a point.</summary>
        public const float ThinPointLineWidth = 0.5f;
    }
}
