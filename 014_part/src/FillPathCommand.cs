/// <summary>Fill polygon.</summary>
internal static class FillPathCommand
{
    public const string FillPathCode = "FP";

    /// <summary>Execute FP.</summary>
    public static void ApplyFillPath(PlotStreamReader reader, FrameState plotter)
    {
        // A missing argument counts as 0. Only 0 and 1 call FillPath, and any other value does
        // nothing.
        if (!reader.ReadInteger(out int type))
        {
            type = 0;
        }

        // FillPath is called here with no points, unlike the rectangle and wedge commands, which
        // pass their own outline.
        if (type == 0 || type == 1)
        {
            plotter.FillPath();
        }
    }

    /// <summary>Fill path mode.</summary>
    public enum FillPathMode
    {
        Off = 0,
        On = 1,
    }
}
