/// <summary>Select standard font.</summary>
internal static class StateSaver
{
    public const string StateSaveCode = "SS";

    /// <summary>Execute SS.</summary>
    public static void SaveState(PlotStreamReader reader, FrameState plotter)
    {
        // Copies the standard font name and both spacing flags, as set by SD, into the active
        // fields. The reader is not used.
        plotter._activeFontName = plotter._standardFontName;
        plotter._activeExtraSpacing1 = plotter._standardExtraSpacing1;
        plotter._activeExtraSpacing2 = plotter._standardExtraSpacing2;
    }
}
