namespace SpinFire.UI.Graphics.Resources
{
    /// <summary>
    /// Names of the string resources the measurement operators look up in the language
    /// dictionaries; callers take them with nameof.
    /// </summary>
    public static class UIStrings
    {
        public const string PickEdgeToMeasureItsLength = nameof(PickEdgeToMeasureItsLength);
        public const string PickFirstSurface = nameof(PickFirstSurface);
        public const string PickParallelSurfaceToComputePerpendicularDistance = nameof(PickParallelSurfaceToComputePerpendicularDistance);
    }
}
