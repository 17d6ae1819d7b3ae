/// <summary>Not ready (parameter read and ignored).</summary>
internal static class SkipIntReader
{
    public const string SkipIntCode = "NR";

    /// <summary>Execute NR.</summary>
    public static void ApplySkipInt(PlotStreamReader reader, FrameState plotter)
    {
        // The value is read only so it is consumed.
        reader.ReadInteger(out _);
    }
}
