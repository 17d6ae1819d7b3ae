/*
 * Reads two points relative to the pen point and an optional tolerance (default 5). Both points
 * are converted to absolute coordinates and passed to r. If any of the four coordinates is
 * missing, nothing is called.
 */
using SpinFire.LinearAlgebra.Primitives;

/// <summary>Relative three-point arc.</summary>
internal static class RelativeCurve
{
    public const string RelativeCurveCode = "RT";

    /// <summary>Execute RT.</summary>
    public static void ApplyRelativeCurve(PlotStreamReader reader, FrameState plotter)
    {
        if (!reader.ReadDecimal(out float x) ||
            !reader.ReadDecimal(out float y) ||
            !reader.ReadDecimal(out float x2) ||
            !reader.ReadDecimal(out float y2))
        {
            return;
        }

        if (!reader.ReadDecimal(out float tolerance))
        {
            tolerance = 5f;
        }

        plotter.r(
            new Point2F(plotter._penPoint.X + x, plotter._penPoint.Y + y),
            new Point2F(plotter._penPoint.X + x2, plotter._penPoint.Y + y2),
            tolerance);
    }
}
