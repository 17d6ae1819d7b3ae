/// <summary>Edge polygon.</summary>
internal static class SubpathFlusher
{
    public const string FlushCode = "EP";

    /// <summary>Execute EP.</summary>
    public static void FlushAllSubpaths(PlotStreamReader reader, FrameState plotter)
    {
        // Each subpath goes to DrawPolyline separately, so subpaths are not joined, and the
        // polygon is left in place.
        for (int i = 0; i < plotter._polygon.Count; i++)
        {
            plotter.DrawPolyline(plotter._polygon[i].ToArray());
        }
    }
}
