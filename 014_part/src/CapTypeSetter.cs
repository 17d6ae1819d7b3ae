/// <summary>Chord tolerance.</summary>
internal static class CapTypeSetter
{
    public const string CapTypeCode = "CT";

    /// <summary>Execute CT.</summary>
    public static void ApplyCapType(PlotStreamReader reader, FrameState plotter)
    {
        // With no argument the chord tolerance returns to Auto. Otherwise the integer is cast
        // directly to the enum and stored.
        if (!reader.ReadInteger(out int type))
        {
            plotter._chordTolerance = PlotterChordTolerance.Auto;
            return;
        }

        plotter._chordTolerance = (PlotterChordTolerance)type;
    }
}
