/// <summary>Default settings.</summary>
internal static class ResetState
{
    public const string ResetCode = "DF";

    /// <summary>Execute DF.</summary>
    public static void ResetAll(FrameState plotter)
    {
        // All resetting is delegated to DefaultCommand, and the command takes no parameters.
        plotter.DefaultCommand();
    }
}
