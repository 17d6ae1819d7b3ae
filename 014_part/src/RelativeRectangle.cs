/*
 * Builds the outline of a rectangle spanning decimal offsets from the pen point and passes it to
 * DrawPolyline. The outline also stays as the polygon's only subpath, so a following EP passes it
 * to DrawPolyline again.
 */
using System.Collections.Generic;
using SpinFire.LinearAlgebra.Primitives;

/// <summary>Edge relative rectangle — draws the rectangle and sets it as the active polygon (EP command).</summary>
internal static class RelativeRectangle
{
    public const string RelativeRectangleCode = "ER";

    /// <summary>Execute ER.</summary>
    public static void ApplyRelativeRectangle(PlotStreamReader reader, FrameState plotter)
    {
        if (!reader.ReadDecimal(out float x) ||
            !reader.ReadDecimal(out float y))
        {
            return;
        }

        Point2F[] points = new Point2F[5];
        points[0] = plotter._penPoint;
        // Offsets (2.5,-1) from pen (0,0) give corners (2.5,0) and (2.5,-1).
        points[1] = new Point2F(plotter._penPoint.X + x, plotter._penPoint.Y);
        points[2] = new Point2F(plotter._penPoint.X + x, plotter._penPoint.Y + y);
        points[3] = new Point2F(plotter._penPoint.X, plotter._penPoint.Y + y);
        points[4] = plotter._penPoint;

        plotter._polygon.Clear();
        plotter._polygon.Add(new List<Point2F>());
        plotter._polygon[plotter._polygon.Count - 1].AddRange(points);

        plotter.DrawPolyline(points);
    }
}
