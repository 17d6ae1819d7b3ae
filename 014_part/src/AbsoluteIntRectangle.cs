/*
 * Builds a closed rectangle from the pen point to an absolute integer corner, makes it the
 * polygon's only subpath and passes it to FillPath. A missing coordinate leaves everything
 * unchanged.
 */
using System.Collections.Generic;
using SpinFire.LinearAlgebra.Primitives;

/// <summary>Fill absolute rectangle.</summary>
internal static class AbsoluteIntRectangle
{
    public const string IntRectangleCode = "RA";

    /// <summary>Execute RA.</summary>
    public static void ApplyIntRectangle(PlotStreamReader reader, FrameState plotter)
    {
        if (!reader.ReadInteger(out int x) ||
            !reader.ReadInteger(out int y))
        {
            return;
        }

        Point2F[] points = new Point2F[5];
        points[0] = plotter._penPoint;
        points[1] = new Point2F(x, plotter._penPoint.Y);
        points[2] = new Point2F(x, y);
        points[3] = new Point2F(plotter._penPoint.X, y);
        // Repeating the start point closes the outline: pen (10,10) and corner (30,20) give
        // (10,10),(30,10),(30,20),(10,20),(10,10).
        points[4] = plotter._penPoint;

        plotter._polygon.Clear();
        plotter._polygon.Add(new List<Point2F>());
        plotter._polygon[plotter._polygon.Count - 1].AddRange(points);

        plotter.FillPath(points);
    }
}
