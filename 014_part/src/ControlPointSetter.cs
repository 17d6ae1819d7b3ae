/// <summary>Character plot.</summary>
internal static class ControlPointSetter
{
    public const string ControlPointCode = "CP";

    /// <summary>Execute CP.</summary>
    public static void ApplyControlPoint(PlotStreamReader reader, FrameState plotter)
    {
        // Without both counts, only MoveLines(-1) runs. When both are given, lines move before
        // spaces, even though spaces are read first.
        if (!reader.ReadDecimal(out float spaces) ||
            !reader.ReadDecimal(out float lines))
        {
            plotter.MoveLines(-1f);
            return;
        }

        plotter.MoveLines(lines);
        plotter.MoveSpaces(spaces);
    }
}
