/*
 * Builds a closed rectangle spanning integer offsets from the pen point, makes it the polygon's
 * only subpath and passes it to FillPath. A missing offset leaves everything unchanged.
 */
using System.Collections.Generic;
using SpinFire.LinearAlgebra.Primitives;

/// <summary>Fill relative rectangle.</summary>
internal static class RelativeIntRectangle
{
    public const string RelativeIntRectangleCode = "RR";

    /// <summary>Execute RR.</summary>
    public static void ApplyRelativeIntRectangle(PlotStreamReader reader, FrameState plotter)
    {
        if (!reader.ReadInteger(out int x) ||
            !reader.ReadInteger(out int y))
        {
            return;
        }

        Point2F[] points = new Point2F[5];
        points[0] = plotter._penPoint;
        // Negative offsets flip the corner: pen (10,10) with offsets (-5,20) gives
        // (10,10),(5,10),(5,30),(10,30),(10,10).
        points[1] = new Point2F(plotter._penPoint.X + x, plotter._penPoint.Y);
        points[2] = new Point2F(plotter._penPoint.X + x, plotter._penPoint.Y + y);
        points[3] = new Point2F(plotter._penPoint.X, plotter._penPoint.Y + y);
        points[4] = plotter._penPoint;

        plotter._polygon.Clear();
        plotter._polygon.Add(new List<Point2F>());
        plotter._polygon[plotter._polygon.Count - 1].AddRange(points);

        plotter.FillPath(points);
    }
}
