using System.Collections.Generic;
using System.Threading;
using HPS;
using Point = HPS.Point;
using Vector = HPS.Vector;

namespace SpinFire.Graphics.Utilities
{
    public static partial class Math3DUtilities
    {
        /// <summary>The polygons of one shell.</summary>
        private static class SingleShellMath
        {
            /// <summary>The shell's points, taken through the matrix, with its face list.</summary>
            public static List<(Point[], int[])> ShowPolygons(ShellKey shellKey, MatrixKit matrix)
            {
                shellKey.ShowPoints(out Point[] points);
                shellKey.ShowFacelist(out int[] faceList);
                return new List<(Point[], int[])> { (matrix.Transform(points), faceList) };
            }
        }

        /// <summary>Wall thickness across meshes.</summary>
        private static class ExtendedCc
        {
            /// <summary>
            /// The thinnest wall: from the centre of every start triangle a ray runs against its
            /// normal into the material, and the nearest comparison triangle it meets beyond the
            /// noise tolerance whose normal faces back (opposite within normalsTolerance degrees)
            /// closes the wall. Returns the two ends of the shortest such ray and the two
            /// triangles; when no wall is found both ends are the origin.
            /// </summary>
            public static Point[] MinimumThickness(List<(Point[], int[])> startPolygons, List<(Point[], int[])> comparisonPolygons,
                bool isSurfaceStartingPoint, double normalsTolerance, double distanceNoiseTolerance, CancellationToken cancellationToken,
                out Point[] startTriangle, out Point[] endTriangle)
            {
                var result = new[] { Point.Origin(), Point.Origin() };
                startTriangle = endTriangle = new[] { Point.Origin(), Point.Origin(), Point.Origin() };
                double thinnest = double.MaxValue;
                var comparisonTriangles = new List<Point[]>(Triangles(comparisonPolygons));
                foreach (var start in Triangles(startPolygons))
                {
                    if (cancellationToken.IsCancellationRequested)
                        break;
                    Vector normal = TriangleNormal(start).Normalize();
                    var center = new Point((new Vector(start[0]) + new Vector(start[1]) + new Vector(start[2])) * (1f / 3));
                    foreach (var end in comparisonTriangles)
                    {
                        if (AngleBetweenVectors(normal, -TriangleNormal(end).Normalize()) * 180 / System.Math.PI > normalsTolerance)
                            continue;
                        double? distance = RayIntersectTriangle(center, -normal, end[0], end[1], end[2]);
                        if (distance > distanceNoiseTolerance && distance < thinnest)
                        {
                            thinnest = distance.Value;
                            result = new[] { center, center - normal * (float)thinnest };
                            startTriangle = start;
                            endTriangle = end;
                        }
                    }
                }
                return result;
            }

            /// <summary>The faces fanned into triangles.</summary>
            private static IEnumerable<Point[]> Triangles(List<(Point[], int[])> polygons)
            {
                foreach (var (points, faceList) in polygons)
                    for (int i = 0; i < faceList.Length; i += System.Math.Abs(faceList[i]) + 1)
                        for (int t = 1; t < faceList[i] - 1; t++)
                            yield return new[] { points[faceList[i + 1]], points[faceList[i + 1 + t]], points[faceList[i + 2 + t]] };
            }
        }
    }
}
