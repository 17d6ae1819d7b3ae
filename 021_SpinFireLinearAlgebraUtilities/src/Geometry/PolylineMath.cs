using System.Collections.Generic;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.LinearAlgebra.Geometry;

public static class PolylineMath
{
    /// <summary>
    /// The point of the polyline nearest to the segment (a point where they cross, when they do),
    /// with the matching point on the segment and their distance. The first of equally near
    /// polyline segments wins.
    /// </summary>
    public static void GetClosestIntersectionPoint(IList<Point3D> segment, IList<Point3D> polyline, out Point3D onSegment, out Point3D onPolyline, out double distance)
    {
        onSegment = segment[0];
        onPolyline = polyline[0];
        distance = double.MaxValue;
        if (polyline.Count == 1)
        {
            SegmentMath.GetClosestPoints(segment, new[] { polyline[0], polyline[0] }, out onSegment, out onPolyline, out distance);
            return;
        }

        for (int i = 1; i < polyline.Count; i++)
        {
            SegmentMath.GetClosestPoints(segment, new[] { polyline[i - 1], polyline[i] }, out Point3D a, out Point3D b, out double d);
            if (d < distance)
            {
                onSegment = a;
                onPolyline = b;
                distance = d;
            }
        }
    }
}
