using System.Collections.Generic;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.Visualize.Utilities
{
    /// <summary>Projections of points onto polylines.</summary>
    public static class ProjectionUtilities
    {
        /// <summary>
        /// The point of the polyline nearest to <paramref name="point"/> (<paramref name="projection"/>) and the
        /// index of the segment it lies on (segment i runs from polyline[i] to polyline[i + 1]); the first of
        /// equally near segments wins. A polyline of one point projects onto that point with index 0.
        /// </summary>
        public static void ProjectPoint(ref Point3D point, IList<Point3D> polyline, ref Point3D projection, ref int index)
        {
            var best = double.MaxValue;
            for (var i = 0; i < polyline.Count; i++)
            {
                var start = polyline[i];
                var end = i + 1 < polyline.Count ? polyline[i + 1] : start;
                if (i + 1 == polyline.Count && polyline.Count > 1) break;
                var direction = end - start;
                var lengthSquared = direction.LengthSquared();
                var t = lengthSquared > 0 ? (point - start).Dot(direction) / lengthSquared : 0;
                t = t < 0 ? 0 : t > 1 ? 1 : t;
                var candidate = new Point3D(start.X + direction.X * t, start.Y + direction.Y * t, start.Z + direction.Z * t);
                var distance = (point - candidate).LengthSquared();
                if (distance < best)
                {
                    best = distance;
                    projection = candidate;
                    index = i;
                }
            }
        }
    }
}
