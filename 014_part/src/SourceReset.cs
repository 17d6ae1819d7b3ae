/// <summary>Select alternate font.</summary>
internal static class SourceReset
{
    public const string SourceResetCode = "SA";

    /// <summary>Execute SA.</summary>
    public static void ResetSource(FrameState plotter)
    {
        // The command takes no parameters; all the work is done by SelectAlternateFont.
        plotter.SelectAlternateFont();
    }
}
