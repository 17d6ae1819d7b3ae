/*
 * Reads three decimals and an optional tolerance (default 5) and passes them to Wedge around the
 * pen point. The result is wrapped so it starts and ends at the pen point. It becomes the
 * polygon's only subpath and is passed to DrawPolyline.
 */
using System.Collections.Generic;
using SpinFire.LinearAlgebra.Primitives;

/// <summary>Edge wedge — draws the wedge outline and sets it as the active polygon (EP command).</summary>
internal static class EllipticArc
{
    public const string EllipticArcCode = "EW";

    /// <summary>Execute EW.</summary>
    public static void ApplyEllipticArc(PlotStreamReader reader, FrameState plotter)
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

        // The second value is reduced modulo 360 only when it lies outside ±360, so 400 becomes 40
        // and -370 becomes -10.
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

        plotter.DrawPolyline(points.ToArray());
    }
}
