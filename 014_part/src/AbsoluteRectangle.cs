/*
 * Reads an absolute corner as two decimals and builds a closed five-point rectangle from the pen
 * point to it. It replaces the polygon with that single subpath and passes the points to
 * DrawPolyline.
 */
using System.Collections.Generic;
using SpinFire.LinearAlgebra.Primitives;

/// <summary>Edge absolute rectangle — draws the rectangle and sets it as the active polygon (EP command).</summary>
internal static class AbsoluteRectangle
{
    public const string AbsoluteRectangleCode = "EA";

    /// <summary>Execute EA.</summary>
    public static void ApplyAbsoluteRectangle(PlotStreamReader reader, FrameState plotter)
    {
        if (!reader.ReadDecimal(out float x) ||
            !reader.ReadDecimal(out float y))
        {
            return;
        }

        Point2F[] points = new Point2F[5];
        points[0] = plotter._penPoint;
        points[1] = new Point2F(x, plotter._penPoint.Y);
        points[2] = new Point2F(x, y);
        points[3] = new Point2F(plotter._penPoint.X, y);
        points[4] = plotter._penPoint;

        // Clearing first leaves this rectangle as the only subpath that a following EP would draw.
        plotter._polygon.Clear();
        plotter._polygon.Add(new List<Point2F>());
        plotter._polygon[plotter._polygon.Count - 1].AddRange(points);

        plotter.DrawPolyline(points);
    }
}
