using System.Collections.Generic;
using System.Linq;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.Graphics.Utilities
{
    public static partial class MathUtilities
    {
        /// <summary>
        /// True when every point lies within the tolerance of the line through the first and the last point (fewer
        /// than three points, or coinciding ends, always lie on a line).
        /// </summary>
        public static bool AreAllCoordsOnLine(List<Point3D> points, double tolerance)
        {
            if (points == null || points.Count < 3)
            {
                return true;
            }

            Vector3D direction = points[points.Count - 1] - points[0];
            double length = direction.Length();
            if (length <= tolerance)
            {
                return points.All(point => point.DistanceTo(points[0]) <= tolerance);
            }

            return points.All(point => (point - points[0]).Cross(direction).Length() / length <= tolerance);
        }

        /// <summary>The straight distance between the first and the last point; 0 for fewer than two points.</summary>
        public static double CalculateRadialDistance(List<Point3D> points) =>
            points == null || points.Count < 2 ? 0 : points[0].DistanceTo(points[points.Count - 1]);
    }
}
