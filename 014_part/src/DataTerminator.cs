/// <summary>Define label terminator.</summary>
internal static class DataTerminator
{
    public const string DataTerminatorCode = "DT";

    /// <summary>Execute DT.</summary>
    public static void ApplyDataTerminator(PlotStreamReader reader, FrameState plotter)
    {
        byte terminator = reader.ReadByte();
        // If the next byte is 0, 10, 27 or 59, it is put back for the following parser. The
        // terminator then reverts to byte 3 with printing off.
        if (terminator == 0 || terminator == 10 || terminator == 27 || terminator == 59)
        {
            reader.Position--;
            plotter._labelTerminator = 3;
            plotter._printTerminator = false;
            return;
        }

        plotter._labelTerminator = terminator;

        if (!reader.ReadInteger(out int mode))
        {
            plotter._printTerminator = false;
            return;
        }

        // Mode 0 turns printing of the terminator on, and any other number turns it off.
        plotter._printTerminator = mode == 0;
    }
}
