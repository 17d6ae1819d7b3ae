/*
 * Uses the same wedge construction as EW: three required decimals and an optional tolerance
 * (default 5) go to Wedge around the pen point. The outline is closed through the pen point,
 * stored as the only polygon subpath, and passed to FillPath rather than DrawPolyline.
 */
using System.Collections.Generic;
using SpinFire.LinearAlgebra.Primitives;

/// <summary>Filled wedge.</summary>
internal static class EllipticArcInt
{
    public const string EllipticArcIntCode = "WG";

    /// <summary>Execute WG.</summary>
    public static void ApplyEllipticArcInt(PlotStreamReader reader, FrameState plotter)
    {
        if (!reader.ReadDecimal(out float x) ||
            !reader.ReadDecimal(out float y) ||
            !reader.ReadDecimal(out float x2))
        {
            return;
        }

        if (!reader.ReadDecimal(out float tolerance))
        {
            tolerance = 5f;
        }

        // The % operator keeps the sign, so 725 becomes 5 and -725 becomes -5.
        if (y < -360 || y > 360)
        {
            y %= 360;
        }

        List<Point2F> points = plotter.Wedge(plotter._penPoint, x, x2, tolerance, y, false, false);
        points.Insert(0, plotter._penPoint);
        points.Add(plotter._penPoint);

        plotter._polygon.Clear();
        plotter._polygon.Add(new List<Point2F>());
        plotter._polygon[plotter._polygon.Count - 1].AddRange(points);

        plotter.FillPath(points.ToArray());
    }
}
