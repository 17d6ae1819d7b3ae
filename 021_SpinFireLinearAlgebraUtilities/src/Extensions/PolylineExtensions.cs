using System;
using System.Collections.Generic;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.LinearAlgebra.Utilities;

namespace SpinFire.LinearAlgebra.Extensions;

/// <summary>
/// Tests and measures on a polyline given as its points in order.
/// </summary>
public static class PolylineExtensions
{
    /// <summary>The summed length of the segments; 0 for fewer than two points.</summary>
    public static double PathLength(this IList<Point3D> points)
    {
        double length = 0.0;
        for (int i = 1; i < points.Count; i++)
            length += points[i - 1].DistanceTo(points[i]);
        return length;
    }

    /// <summary>
    /// True when every point lies within <paramref name="tolerance"/> of the line through the
    /// first and last points. Fewer than three points always form a line.
    /// </summary>
    public static bool IsLinear(this IList<Point3D> points, double tolerance)
    {
        if (points.Count < 3)
            return true;
        Point3D first = points[0];
        Vector3D direction = points[points.Count - 1] - first;
        double length = direction.Length();
        if (length <= tolerance)
            return false;
        direction /= length;
        for (int i = 1; i < points.Count - 1; i++)
        {
            if ((points[i] - first).Cross(direction).Length() > tolerance)
                return false;
        }

        return true;
    }

    /// <summary>
    /// True when all segments of a polyline point the same way (within the double tolerance), so
    /// the polyline is one straight run; zero-length segments are skipped.
    /// </summary>
    public static bool LinesAreParallel(this IList<Point3D> points)
    {
        Vector3D? reference = null;
        for (int i = 1; i < points.Count; i++)
        {
            Vector3D segment = points[i] - points[i - 1];
            double length = segment.Length();
            if (length <= EqualityUtilities.AbsoluteDoubleTolerance)
                continue;
            segment /= length;
            if (reference == null)
                reference = segment;
            else if (Math.Abs(reference.Value.Dot(segment) - 1.0) > EqualityUtilities.RelativeDoubleTolerance)
                return false;
        }

        return true;
    }
}
