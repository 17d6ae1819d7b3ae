/// <summary>Extra space.</summary>
internal static class EdgeSizeSetter
{
    public const string EdgeSizeCode = "ES";

    /// <summary>Execute ES.</summary>
    public static void ApplyEdgeSize(PlotStreamReader reader, FrameState plotter)
    {
        // With no arguments, both the extra spaces and the extra lines are cleared.
        if (!reader.ReadDecimal(out float spaces))
        {
            plotter._extraSpaces = 0f;
            plotter._extraLines = 0f;
            return;
        }

        plotter._extraSpaces = spaces;

        // If only the spaces value is given, the previous extra-lines value is kept, not cleared.
        if (reader.ReadDecimal(out float lines))
        {
            plotter._extraLines = lines;
        }
    }
}
