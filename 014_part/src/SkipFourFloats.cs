/// <summary>Input window (accepted and ignored).</summary>
internal static class SkipFourFloats
{
    public const string SkipFourCode = "IW";

    /// <summary>Execute IW.</summary>
    public static void SkipFloats(PlotStreamReader reader, FrameState plotter)
    {
        // Up to four decimals are consumed and ignored, and reading stops at the first missing
        // one.
        if (reader.ReadDecimal(out _) && reader.ReadDecimal(out _) && reader.ReadDecimal(out _))
        {
            reader.ReadDecimal(out _);
        }
    }
}
