using System;
using SpinFire.LinearAlgebra.Geometry;
using SpinFire.LinearAlgebra.Primitives;

internal static partial class SegmentIntersection
{
    /// <summary>
    /// Squared distance between two segments (two points each) with the closest points and their
    /// parameters (0 at a segment's start, 1 at its end). Region tells whether the segments are
    /// parallel, meet inside both, or are closest at an end of one of them. A one-point or
    /// zero-length segment acts as a point.
    /// </summary>
    public static double SquaredDistance(Point3D[] first, Point3D[] second, out Point3D firstPoint, out Point3D secondPoint,
        out double firstParameter, out double secondParameter, out SegmentRegion region)
    {
        double distance = SegmentMath.GetClosestPoints(first, second, out firstPoint, out secondPoint, out firstParameter, out secondParameter, out bool parallel);
        region = parallel ? SegmentRegion.Parallel
            : firstParameter > 0.0 && firstParameter < 1.0 && secondParameter > 0.0 && secondParameter < 1.0 ? SegmentRegion.Interior : SegmentRegion.Endpoint;
        return distance;
    }

    /// <summary>
    /// Squared distance between two polylines (one point counts as a point), with the closest
    /// points; the parameter is the position on the first polyline: segment index plus the
    /// fraction along that segment. The first of equally close pairs wins.
    /// </summary>
    internal static double ChainSquaredDistance(Point3D[] first, Point3D[] second, out Point3D firstPoint, out Point3D secondPoint, out double parameter)
    {
        double best = double.MaxValue;
        firstPoint = first[0];
        secondPoint = second[0];
        parameter = 0.0;
        for (int i = 0; i < Math.Max(1, first.Length - 1); i++)
        {
            var a = new[] { first[i], first[Math.Min(i + 1, first.Length - 1)] };
            for (int j = 0; j < Math.Max(1, second.Length - 1); j++)
            {
                var b = new[] { second[j], second[Math.Min(j + 1, second.Length - 1)] };
                double distance = SquaredDistance(a, b, out Point3D p, out Point3D q, out double s, out _, out _);
                if (distance < best)
                {
                    best = distance;
                    firstPoint = p;
                    secondPoint = q;
                    parameter = i + s;
                }
            }
        }

        return best;
    }
}

internal static partial class PointSegmentDistance
{
    public static double SquaredDistance(in Point3D point, Point3D[] segment, out Point3D nearest) =>
        SegmentIntersection.ChainSquaredDistance(segment, new[] { point }, out nearest, out _, out _);
}

internal static partial class PointPolylineDistance
{
    /// <summary>The parameter is the position on the polyline: segment index plus fraction.</summary>
    public static double SquaredDistance(in Point3D point, Point3D[] polyline, out Point3D nearest, out double parameter) =>
        SegmentIntersection.ChainSquaredDistance(polyline, new[] { point }, out nearest, out _, out parameter);
}

internal static partial class SegmentPairDistance
{
    public static double SquaredDistance(Point3D[] first, Point3D[] second, out Point3D firstPoint, out Point3D secondPoint, out double parameter) =>
        SegmentIntersection.ChainSquaredDistance(first, second, out firstPoint, out secondPoint, out parameter);
}

internal static partial class LinePairDistance
{
    public static double SquaredDistance(Point3D[] first, Point3D[] second, out Point3D firstPoint, out Point3D secondPoint) =>
        SegmentIntersection.ChainSquaredDistance(first, second, out firstPoint, out secondPoint, out _);
}

internal static partial class ChainPairDistance
{
    public static double SquaredDistance(Point3D[] first, Point3D[] second, out Point3D firstPoint, out Point3D secondPoint, out double parameter) =>
        SegmentIntersection.ChainSquaredDistance(first, second, out firstPoint, out secondPoint, out parameter);
}
