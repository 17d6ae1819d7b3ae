/// <summary>Select pen.</summary>
internal static class PresetSelector
{
    public const string PresetCode = "SP";

    /// <summary>Execute SP.</summary>
    public static void SelectPreset(PlotStreamReader reader, FrameState plotter)
    {
        // With no argument, pen 0's color and width are selected.
        if (!reader.ReadInteger(out int pen))
        {
            plotter._penColor = plotter._pens[0].Color;
            plotter._penWidth = plotter._pens[0].Thickness;
            return;
        }

        // A negative pen number changes nothing.
        if (pen < 0)
        {
            return;
        }

        if (pen > plotter._pens.Length - 1)
        {
            // Numbers past the last pen wrap into 1 to Length-1, skipping pen 0; with 8 pens, pen
            // 9 becomes 2.
            pen = ((pen - 1) % (plotter._pens.Length - 1)) + 1;
        }

        plotter._penColor = plotter._pens[pen].Color;
        plotter._penWidth = plotter._pens[pen].Thickness;
    }
}
