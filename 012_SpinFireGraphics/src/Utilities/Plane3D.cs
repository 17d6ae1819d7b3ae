using System;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.Graphics.Utilities
{
    /// <summary>
    /// A plane through a point with a normal, for casting the pointer's view ray onto a drag or
    /// rotation plane (grips, section drags).
    /// </summary>
    public readonly struct Plane3D
    {
        /// <summary>Below this |normal·direction| the ray counts as parallel to the plane.</summary>
        private const double ParallelTolerance = 1e-12;

        public Vector3D Normal { get; }

        public Point3D Point { get; }

        public Plane3D(Vector3D normal, Point3D point)
        {
            Normal = normal;
            Point = point;
        }

        public static Plane3D FromNormalAndPoint(ref Vector3D normal, ref Point3D point) => new Plane3D(normal, point);

        /// <summary>
        /// Where the line through origin along direction meets the plane (behind the origin too).
        /// A line parallel to the plane has no such point: false, and the origin comes back.
        /// </summary>
        public bool Intersect(Point3D origin, Vector3D direction, out Point3D intersection)
        {
            double denominator = Normal.Dot(direction);
            if (Math.Abs(denominator) <= ParallelTolerance * Math.Sqrt(Normal.LengthSquared() * direction.LengthSquared()))
            {
                intersection = origin;
                return false;
            }

            intersection = origin + direction * (Normal.Dot(Point - origin) / denominator);
            return true;
        }

        /// <summary>The line form of Intersect: the result is written only when the line meets the plane.</summary>
        public bool IntersectLine(ref Point3D origin, ref Vector3D direction, ref Point3D intersection)
        {
            if (!Intersect(origin, direction, out var point))
            {
                return false;
            }

            intersection = point;
            return true;
        }
    }
}
