/// <summary>Character slant.</summary>
internal static class StrokeWidthSetter
{
    public const string StrokeWidthCode = "SL";

    /// <summary>Execute SL.</summary>
    public static void ApplyStrokeWidth(PlotStreamReader reader, FrameState plotter)
    {
        // With no argument the slant resets to 0. Any decimal given, including a negative one, is
        // stored unchanged.
        if (!reader.ReadDecimal(out float slant))
        {
            plotter._charSlant = 0f;
            return;
        }

        plotter._charSlant = slant;
    }
}
