using System.Collections.Generic;
using SpinFire.LinearAlgebra.Geometry;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.LinearAlgebra.Utilities;

public static class PointUtilities
{
    /// <summary>
    /// The point of the edge polyline nearest to <paramref name="point"/>, and the edge vertex
    /// nearest to it. A one-point edge gives that point for both.
    /// </summary>
    public static Point3D GetNearestPointOnEdge(in Point3D point, IList<Point3D> edgePoints, out Point3D nearestEdgePoint)
    {
        nearestEdgePoint = edgePoints[0];
        foreach (var edgePoint in edgePoints)
        {
            if (point.DistanceSquaredTo(edgePoint) < point.DistanceSquaredTo(nearestEdgePoint))
                nearestEdgePoint = edgePoint;
        }

        PolylineMath.GetClosestIntersectionPoint(new[] { point, point }, edgePoints, out _, out Point3D nearest, out _);
        return nearest;
    }
}
