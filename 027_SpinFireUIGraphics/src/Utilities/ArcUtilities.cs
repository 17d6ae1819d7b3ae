using System;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.UI.Graphics.Utilities
{
    /// <summary>
    /// Circles through picked edges: an edge's points are taken as an arc when they lie on one
    /// circle in one plane.
    /// </summary>
    public static class ArcUtilities
    {
        /// <summary>Relative distance from the fitted circle (and its plane) that a point may keep.</summary>
        private const double RelativeTolerance = 1e-3;

        /// <summary>
        /// Fits the circle through three spread points of the polyline and checks that every point
        /// lies on it, in its plane. The sweep adds the angles between neighbouring points.
        /// </summary>
        public static bool TryFitCircle(Point3D[] points, out Point3D center, out double radius, out double sweep, out bool closed)
        {
            center = Point3D.Origin;
            radius = 0;
            sweep = 0;
            closed = false;
            int count = points.Length;
            if (count < 3)
            {
                return false;
            }

            closed = points[0].DistanceTo(points[count - 1]) <= 1e-9 * Math.Max(1.0, (points[count / 2] - points[0]).Length());
            int last = closed ? count - 1 : count;
            if (last < 3)
            {
                return false;
            }

            var a = points[0];
            var ab = points[last / 3] - a;
            var ac = points[2 * last / 3] - a;
            if (2 * last / 3 == last / 3 || 2 * last / 3 == 0)
            {
                return false;
            }

            var normal = ab.Cross(ac);
            double normalLengthSquared = normal.LengthSquared();
            if (normalLengthSquared <= 1e-24 * ab.LengthSquared() * ac.LengthSquared() || normalLengthSquared == 0)
            {
                return false;
            }

            center = a + (normal.Cross(ab) * ac.LengthSquared() + ac.Cross(normal) * ab.LengthSquared()) / (2 * normalLengthSquared);
            radius = center.DistanceTo(a);
            var unitNormal = normal.Normalize();
            double tolerance = RelativeTolerance * radius;
            for (int i = 0; i < count; i++)
            {
                var offset = points[i] - center;
                if (Math.Abs(offset.Length() - radius) > tolerance || Math.Abs(offset.Dot(unitNormal)) > tolerance)
                {
                    return false;
                }

                if (i > 0)
                {
                    sweep += (points[i - 1] - center).AngleWith(offset);
                }
            }

            if (closed)
            {
                sweep = 2 * Math.PI;
            }

            return true;
        }
    }
}
