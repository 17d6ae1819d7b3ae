using System;
using System.Linq;
using SpinFire.LinearAlgebra.Geometry;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.Geometry.Algorithms.Packing3D
{
    /// <summary>
    /// Separation of two triangle meshes, as the stacker needs it to find how close two copies
    /// of a part may come.
    /// </summary>
    internal static class OverlapSolver
    {
        /// <summary>
        /// The smallest distance between the two meshes, 0 when a triangle of one cuts a triangle
        /// of the other, with a pair of witness points (one on each mesh) that realise it.
        /// Pairs whose boxes lie farther apart than the best distance so far are skipped.
        /// </summary>
        public static void IntessectTrimesh(ContactPoint first, ContactPoint second, out double distance, out Point3D onFirst, out Point3D onSecond)
        {
            var firstTriangles = first.EnumerateTriangles().ToArray();
            var secondTriangles = second.EnumerateTriangles().ToArray();
            distance = double.MaxValue;
            onFirst = Point3D.Origin;
            onSecond = Point3D.Origin;

            var firstBoxes = Array.ConvertAll(firstTriangles, Box);
            var secondBoxes = Array.ConvertAll(secondTriangles, Box);
            for (int i = 0; i < firstTriangles.Length; i++)
            {
                for (int j = 0; j < secondTriangles.Length; j++)
                {
                    // Boxes farther apart than the best distance so far cannot hold a closer pair.
                    if (BoxGap(firstBoxes[i], secondBoxes[j]) >= distance)
                        continue;
                    TriangleDistance(firstTriangles[i], secondTriangles[j], out double d, out Point3D p, out Point3D q);
                    if (d < distance)
                    {
                        distance = d;
                        onFirst = p;
                        onSecond = q;
                        if (d == 0.0)
                            return;
                    }
                }
            }
        }

        private static Point3D[] Box(Facet triangle) => new[]
        {
            new Point3D(Math.Min(triangle.First.X, Math.Min(triangle.Second.X, triangle.Third.X)),
                        Math.Min(triangle.First.Y, Math.Min(triangle.Second.Y, triangle.Third.Y)),
                        Math.Min(triangle.First.Z, Math.Min(triangle.Second.Z, triangle.Third.Z))),
            new Point3D(Math.Max(triangle.First.X, Math.Max(triangle.Second.X, triangle.Third.X)),
                        Math.Max(triangle.First.Y, Math.Max(triangle.Second.Y, triangle.Third.Y)),
                        Math.Max(triangle.First.Z, Math.Max(triangle.Second.Z, triangle.Third.Z)))
        };

        private static double BoxGap(Point3D[] a, Point3D[] b)
        {
            double dx = Math.Max(0.0, Math.Max(a[0].X - b[1].X, b[0].X - a[1].X));
            double dy = Math.Max(0.0, Math.Max(a[0].Y - b[1].Y, b[0].Y - a[1].Y));
            double dz = Math.Max(0.0, Math.Max(a[0].Z - b[1].Z, b[0].Z - a[1].Z));
            return Math.Sqrt(dx * dx + dy * dy + dz * dz);
        }

        internal static void TriangleDistance(Facet a, Facet b, out double distance, out Point3D onA, out Point3D onB)
        {
            distance = double.MaxValue;
            onA = a.First;
            onB = b.First;

            for (int i = 0; i < 3; i++)
            {
                // An edge of one triangle piercing the other means the triangles cut each other.
                if (EdgeHitsTriangle(a[i], a[(i + 1) % 3], b, out Point3D hit) || EdgeHitsTriangle(b[i], b[(i + 1) % 3], a, out hit))
                {
                    distance = 0.0;
                    onA = hit;
                    onB = hit;
                    return;
                }
            }

            for (int i = 0; i < 3; i++)
            {
                Keep(Point3DTo(b, a[i], out Point3D q), a[i], q, ref distance, ref onA, ref onB);
                Keep(Point3DTo(a, b[i], out Point3D p), p, b[i], ref distance, ref onA, ref onB);
                for (int j = 0; j < 3; j++)
                {
                    SegmentMath.GetClosestPoints(new[] { a[i], a[(i + 1) % 3] }, new[] { b[j], b[(j + 1) % 3] }, out p, out q, out double d);
                    Keep(d, p, q, ref distance, ref onA, ref onB);
                }
            }
        }

        private static double Point3DTo(Facet triangle, in Point3D point, out Point3D nearest) =>
            PointQuadDistance.Distance(point, triangle.First, triangle.Second, triangle.Third, out nearest);

        private static void Keep(double d, in Point3D p, in Point3D q, ref double distance, ref Point3D onA, ref Point3D onB)
        {
            if (d >= distance)
                return;
            distance = d;
            onA = p;
            onB = q;
        }

        /// <summary>Segment against triangle (Moeller-Trumbore, limited to the segment).</summary>
        private static bool EdgeHitsTriangle(in Point3D start, in Point3D end, Facet triangle, out Point3D hit)
        {
            hit = start;
            Vector3D direction = end - start;
            Vector3D e1 = triangle.Second - triangle.First, e2 = triangle.Third - triangle.First;
            Vector3D h = direction.Cross(e2);
            double det = e1.Dot(h);
            if (Math.Abs(det) < 1e-15)
                return false;
            double inverse = 1.0 / det;
            Vector3D s = start - triangle.First;
            double u = s.Dot(h) * inverse;
            if (u < 0.0 || u > 1.0)
                return false;
            Vector3D qv = s.Cross(e1);
            double v = direction.Dot(qv) * inverse;
            if (v < 0.0 || u + v > 1.0)
                return false;
            double t = e2.Dot(qv) * inverse;
            if (t < 0.0 || t > 1.0)
                return false;
            hit = start + direction * t;
            return true;
        }
    }
}
