/// <summary>Alternate font definition.</summary>
internal static class AxisDefinitions
{
    public const string AxisCode = "AD";

    /// <summary>
    /// These defaults apply only when the command carries no complete offset/value pair.
    /// </summary>
    private const int DefCellSizeA = 277;
    private const int DefCellSizeB = 1;
    private const bool DefExtraSpaceA = false;
    private const bool DefExtraSpaceB = false;
    private const string DefFontName = "Stick";

    /// <summary>Execute AD.</summary>
    public static void ApplyAxisDefinitions(PlotStreamReader reader, FrameState plotter)
    {
        bool read = false;
        while (true)
        {
            // Parameters come as (kind, value) pairs. A kind with no readable value ends the list,
            // and that incomplete pair is dropped.
            if (!reader.ReadInteger(out int offset) || !reader.ReadDecimal(out float value))
            {
                break;
            }

            read = true;
            // Kinds other than the five handled here are read and skipped. Values are truncated to
            // int, so 2.7 stores 2.
            switch ((PlotterAlphaDef)offset)
            {
                case PlotterAlphaDef.CellSpec1:
                    plotter._cellSpec1 = (int)value;
                    break;
                case PlotterAlphaDef.CellSpec2:
                    plotter._cellSpec2 = (int)value;
                    break;
                case PlotterAlphaDef.ExtraSpacing1:
                    // The spacing flags and the font name pass the truncated value, cast to an
                    // enum, through FrameState converters.
                    plotter._extraSpacing1 = FrameState.IntToBool((PlotterAutoAlt)(int)value);
                    break;
                case PlotterAlphaDef.ExtraSpacing2:
                    plotter._extraSpacing2 = FrameState.IntToBool((PlotterAutoSpacing)(int)value);
                    break;
                case PlotterAlphaDef.FontName:
                    plotter._fontName = FrameState.IntToFontName((PlotterFontSelect)(int)value);
                    break;
            }
        }

        // One valid pair is enough to skip this reset, so fields not named in the list keep their
        // previous values.
        if (!read)
        {
            plotter._cellSpec1 = DefCellSizeA;
            plotter._cellSpec2 = DefCellSizeB;
            plotter._extraSpacing1 = DefExtraSpaceA;
            plotter._extraSpacing2 = DefExtraSpaceB;
            plotter._fontName = DefFontName;
        }
    }
}
