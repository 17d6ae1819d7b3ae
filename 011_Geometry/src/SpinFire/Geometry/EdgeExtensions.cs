using System.Collections.Generic;
using SpinFire.LinearAlgebra.Geometry;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.Geometry
{
    public static class EdgeExtensions
    {
        /// <summary>
        /// The point of the edge polyline nearest to the picked point, where a dimension on the
        /// edge is anchored. False for an edge without points.
        /// </summary>
        public static bool CreateAnchorPoint(this IList<Point3D> edgePoints, in Point3D selectionPoint, out Point3D anchorPoint)
        {
            anchorPoint = selectionPoint;
            if (edgePoints == null || edgePoints.Count == 0)
                return false;
            PolylineMath.GetClosestIntersectionPoint(new[] { selectionPoint, selectionPoint }, edgePoints, out _, out anchorPoint, out _);
            return true;
        }
    }
}
