/// <summary>Line type (line-style pattern).</summary>
internal static class LineStyle
{
    public const string LineStyleCode = "LT";

    /// <summary>Execute LT.</summary>
    public static void ApplyLineStyle(PlotStreamReader reader, FrameState plotter)
    {
        // With no argument the line type turns off, but the previous type and scale are kept for a
        // later 99.
        if (!reader.ReadInteger(out int type))
        {
            plotter._lineType = PlotterLineType.None;
            return;
        }

        // 99 restores the previous type only when lines are currently off. If a type is active,
        // the command stops without reading further.
        if (type == 99)
        {
            if (plotter._lineType == PlotterLineType.None)
            {
                type = (int)plotter._prevLineType;
            }
            else
            {
                return;
            }
        }

        plotter._lineType = (PlotterLineType)type;
        plotter._prevLineType = (PlotterLineType)type;

        // A missing length falls back to the last stored scale, and the relative flag is then left
        // unchanged.
        if (!reader.ReadDecimal(out float patternLength))
        {
            plotter._lineScale = plotter._prevLineScale;
        }
        else
        {
            plotter._lineScale = patternLength;
            plotter._prevLineScale = patternLength;

            if (!reader.ReadInteger(out int relative))
            {
                // A length given without the flag restores the last stored flag.
                plotter._lineScaleRelative = plotter._prevLineScaleRelative;
            }
            else
            {
                plotter._lineScaleRelative = relative;
                plotter._prevLineScaleRelative = relative;
            }
        }
    }
}
