/// <summary>Initialize.</summary>
internal static class Initializer
{
    public const string InitializeCode = "IN";

    /// <summary>Execute IN.</summary>
    public static void Initialize(PlotStreamReader reader, FrameState plotter)
    {
        // The leading integer, if present, is consumed and ignored before Initialize runs.
        reader.ReadInteger(out _); //Plotter Muncipulation Code
        plotter.Initialize();
    }
}
