/// <summary>Standard font definition.</summary>
internal static class StickSettings
{
    public const string StickCode = "SD";

    /// <summary>Execute SD.</summary>
    public static void ApplyStickSettings(PlotStreamReader reader, FrameState plotter)
    {
        bool read = false;
        while (true)
        {
            // Pairs of (kind, value) update the standard font settings. Unlike in AD, the
            // cell-size kinds are read but ignored here.
            if (!reader.ReadInteger(out int offset) || !reader.ReadDecimal(out float value))
            {
                break;
            }

            read = true;
            switch ((PlotterAlphaDef)offset)
            {
                // Values are truncated to int and converted through FrameState's enum helpers.
                case PlotterAlphaDef.ExtraSpacing1:
                    plotter._standardExtraSpacing1 = FrameState.IntToBool((PlotterAutoAlt)(int)value);
                    break;
                case PlotterAlphaDef.ExtraSpacing2:
                    plotter._standardExtraSpacing2 = FrameState.IntToBool((PlotterAutoSpacing)(int)value);
                    break;
                case PlotterAlphaDef.FontName:
                    plotter._standardFontName = FrameState.IntToFontName((PlotterFontSelect)(int)value);
                    break;
            }
        }

        // Only an empty list restores the defaults, and a partial list keeps the fields it does
        // not name. The reset font name matches AD's default.
        if (!read)
        {
            plotter._standardExtraSpacing1 = false;
            plotter._standardExtraSpacing2 = false;
            plotter._standardFontName = "Stick";
        }
    }
}
