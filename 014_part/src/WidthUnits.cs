/// <summary>Pen width unit selection.</summary>
internal static class WidthUnits
{
    public const string WidthUnitsCode = "WU";

    /// <summary>Execute WU.</summary>
    public static void ApplyWidthUnits(PlotStreamReader reader, FrameState plotter)
    {
        // With no argument, type 0 is selected. Only 0 and 1 are accepted; other values leave the
        // setting unchanged.
        if (!reader.ReadInteger(out int type))
        {
            plotter._penWidthAbsolute = (PlotterPenWidthType)0;
            return;
        }

        if (type == 0 || type == 1)
        {
            plotter._penWidthAbsolute = (PlotterPenWidthType)type;
        }
    }
}
