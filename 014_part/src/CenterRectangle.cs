/// <summary>Relative character size.</summary>
internal static class CenterRectangle
{
    public const string CenterCode = "SR";

    /// <summary>Execute SR.</summary>
    public static void ApplyCenterRectangle(PlotStreamReader reader, FrameState plotter)
    {
        // If the width or height is missing, the size resets to Cord() with no arguments.
        if (!reader.ReadDecimal(out float width) ||
            !reader.ReadDecimal(out float height))
        {
            plotter._charSize = plotter.Cord();
            return;
        }

        // Both arguments are halved before Cord, so width 2 and height 3 pass 1 and 1.5.
        plotter._charSize = plotter.Cord(width / 2f, height / 2f);
    }
}
