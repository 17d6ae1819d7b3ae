using System;
using System.Collections.Generic;
using System.Threading;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.Graphics.Models.Analysis
{
    public static class TrianglesSetUtilities
    {
        /// <summary>
        /// Builds a set from a shell's points and facelist (each face its vertex count followed by
        /// its indices); faces with more than three corners are split as fans.
        /// </summary>
        public static TrianglesSet Create(Point3D[] vertices, int[] faceList, int setIndex)
        {
            var trianglesSet = new TrianglesSet(setIndex);
            trianglesSet.Vertices.AddRange(vertices);

            for (var i = 0; i < faceList.Length; i += faceList[i] + 1)
            {
                var count = faceList[i];
                for (var corner = 2; corner < count; corner++)
                {
                    AddTriangle(trianglesSet, faceList[i + 1], faceList[i + corner], faceList[i + corner + 1]);
                }
            }

            return trianglesSet;
        }

        private static void AddTriangle(TrianglesSet trianglesSet, int a, int b, int c)
        {
            trianglesSet.Triangles.Add(new Triangle(trianglesSet.Vertices[a], trianglesSet.Vertices[b], trianglesSet.Vertices[c], new[] { a, b, c }));
        }

        /// <summary>
        /// Measures the wall under every triangle of the set: triangles with an edge longer than
        /// offset are first cut into refinementLevel x refinementLevel smaller ones, then a ray
        /// starts startOffset inside each triangle's centre and runs against its normal to the
        /// nearest other triangle of the tree. The hit distance is the triangle's thickness, -1 for
        /// no hit. nearest and farthest take the smallest and largest thickness found.
        /// </summary>
        public static TrianglesSet Ray(TrianglesSet trianglesSet, TreeSpatialPartition<ISpatialItem> bvh, double offset, int refinementLevel,
            double startOffset, ref double nearest, ref double farthest, CancellationToken cancellationToken)
        {
            var result = new TrianglesSet(trianglesSet.SetIndex);

            foreach (var source in trianglesSet.Triangles)
            {
                if (cancellationToken.IsCancellationRequested)
                    break;

                var divisions = refinementLevel > 1 && Math.Max(source.CalculateEdges()[0], Math.Max(source.CalculateEdges()[1], source.CalculateEdges()[2])) > offset
                    ? refinementLevel
                    : 1;
                var first = result.Triangles.Count;
                Subdivide(result, source, divisions);

                var direction = source.Normal * -1;
                for (var i = first; i < result.Triangles.Count; i++)
                {
                    var triangle = result.Triangles[i];
                    var origin = triangle.Center + direction * startOffset;
                    if (direction.Length() > 0 && bvh.TryGetNearestHit(origin, direction, source, out _, out var distance))
                    {
                        triangle.Distance = distance + startOffset;
                        nearest = Math.Min(nearest, triangle.Distance);
                        farthest = Math.Max(farthest, triangle.Distance);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Cuts the triangle into divisions x divisions triangles over a grid of new vertices.
        /// </summary>
        private static void Subdivide(TrianglesSet trianglesSet, Triangle triangle, int divisions)
        {
            var rowStart = new int[divisions + 2];
            for (var row = 0; row <= divisions; row++)
            {
                rowStart[row] = trianglesSet.Vertices.Count;
                for (var column = 0; column <= divisions - row; column++)
                {
                    double u = (double)row / divisions, v = (double)column / divisions;
                    trianglesSet.Vertices.Add(triangle.A + (triangle.B - triangle.A) * u + (triangle.C - triangle.A) * v);
                }
            }

            for (var row = 0; row < divisions; row++)
            {
                for (var column = 0; column < divisions - row; column++)
                {
                    var a = rowStart[row] + column;
                    var b = rowStart[row + 1] + column;
                    AddTriangle(trianglesSet, a, b, a + 1);
                    if (column < divisions - row - 1)
                        AddTriangle(trianglesSet, a + 1, b, b + 1);
                }
            }
        }
    }
}
