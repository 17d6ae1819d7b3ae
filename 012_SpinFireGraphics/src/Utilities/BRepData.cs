using System.Collections.Generic;
using System.Linq;
using System.Threading;
using SpinFire.LinearAlgebra.Geometry;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.Graphics.Utilities
{
    /// <summary>
    /// A boundary mesh: points and a face list (each face a count followed by that many point
    /// indices). Several meshes join into one by appending their points and shifting their indices.
    /// </summary>
    public class BRepData
    {
        public Point3D[] Vertices { get; }

        public int[] FaceList { get; }

        public BRepData(Point3D[] vertices, int[] faceList)
        {
            Vertices = vertices;
            FaceList = faceList;
        }

        public BRepData(BRepData[] parts)
        {
            var vertices = new List<Point3D>();
            var faceList = new List<int>();
            foreach (var part in parts)
            {
                int offset = vertices.Count;
                for (int i = 0; i < part.FaceList.Length; i += part.FaceList[i] + 1)
                {
                    faceList.Add(part.FaceList[i]);
                    faceList.AddRange(part.FaceList.Skip(i + 1).Take(part.FaceList[i]).Select(index => index + offset));
                }
                vertices.AddRange(part.Vertices);
            }
            Vertices = vertices.ToArray();
            FaceList = faceList.ToArray();
        }

        /// <summary>The faces fanned into triangles.</summary>
        public IEnumerable<Point3D[]> Triangles()
        {
            for (int i = 0; i < FaceList.Length; i += FaceList[i] + 1)
                for (int t = 1; t < FaceList[i] - 1; t++)
                    yield return new[] { Vertices[FaceList[i + 1]], Vertices[FaceList[i + 1 + t]], Vertices[FaceList[i + 2 + t]] };
        }
    }

    public static partial class Math3DUtilities
    {
        /// <summary>
        /// The shortest distance between two meshes and the nearest point on each, found over all
        /// pairs of triangles. False when a mesh has no triangle or the token is cancelled.
        /// </summary>
        public static bool MinimumDistanceBetweenBreps(BRepData first, BRepData second, out double minimumDistance,
            out Point3D firstPoint, out Point3D secondPoint, CancellationToken cancellationToken)
        {
            double best = double.MaxValue;
            firstPoint = secondPoint = default;
            var secondTriangles = second.Triangles().ToArray();
            foreach (var a in first.Triangles())
            {
                if (cancellationToken.IsCancellationRequested)
                    break;
                foreach (var b in secondTriangles)
                {
                    for (int i = 0; i < 3; i++)
                    {
                        Consider(a[i], ClosestPointOnTriangle(a[i], b), ref best, ref firstPoint, ref secondPoint);
                        Consider(ClosestPointOnTriangle(b[i], a), b[i], ref best, ref firstPoint, ref secondPoint);
                        for (int j = 0; j < 3; j++)
                        {
                            SegmentMath.GetClosestPoints(new[] { a[i], a[(i + 1) % 3] }, new[] { b[j], b[(j + 1) % 3] }, out var onFirst, out var onSecond, out _);
                            Consider(onFirst, onSecond, ref best, ref firstPoint, ref secondPoint);
                        }
                    }
                }
            }

            minimumDistance = System.Math.Sqrt(best);
            return best != double.MaxValue && !cancellationToken.IsCancellationRequested;
        }

        private static void Consider(Point3D onFirst, Point3D onSecond, ref double best, ref Point3D firstPoint, ref Point3D secondPoint)
        {
            double squared = (onSecond - onFirst).LengthSquared();
            if (squared < best)
            {
                best = squared;
                firstPoint = onFirst;
                secondPoint = onSecond;
            }
        }

        /// <summary>The point of a triangle nearest to p, by the Voronoi region p lies in.</summary>
        private static Point3D ClosestPointOnTriangle(Point3D p, Point3D[] triangle)
        {
            Point3D a = triangle[0], b = triangle[1], c = triangle[2];
            Vector3D ab = b - a, ac = c - a, ap = p - a, bp = p - b, cp = p - c;
            double d1 = ab.Dot(ap), d2 = ac.Dot(ap), d3 = ab.Dot(bp), d4 = ac.Dot(bp), d5 = ab.Dot(cp), d6 = ac.Dot(cp);
            if (d1 <= 0 && d2 <= 0) return a;
            if (d3 >= 0 && d4 <= d3) return b;
            if (d6 >= 0 && d5 <= d6) return c;
            double vc = d1 * d4 - d3 * d2, vb = d5 * d2 - d1 * d6, va = d3 * d6 - d5 * d4;
            if (vc <= 0 && d1 >= 0 && d3 <= 0) return a + ab * (d1 / (d1 - d3));
            if (vb <= 0 && d2 >= 0 && d6 <= 0) return a + ac * (d2 / (d2 - d6));
            if (va <= 0 && d4 - d3 >= 0 && d5 - d6 >= 0) return b + (c - b) * ((d4 - d3) / (d4 - d3 + d5 - d6));
            double sum = va + vb + vc;
            return sum == 0 ? a : a + ab * (vb / sum) + ac * (vc / sum);
        }
    }
}
