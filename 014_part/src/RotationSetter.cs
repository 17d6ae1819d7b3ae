/// <summary>Rotate scaling points.</summary>
internal static class RotationSetter
{
    public const string RotationCode = "RO";

    /// <summary>Execute RO.</summary>
    public static void ApplyRotation(PlotStreamReader reader, FrameState plotter)
    {
        // A missing angle counts as 0. The value is stored in _iso, and SC is called afterwards.
        if (!reader.ReadInteger(out int angle))
        {
            angle = 0;
        }

        plotter._iso = angle;
        plotter.SC();
    }
}
