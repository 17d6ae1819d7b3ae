using System;
using System.Collections.Generic;
using System.Linq;
using SpinFire.Geometry.Algorithms.Curvature;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.Visualize.Utilities;
using Point = HPS.Point;

namespace SpinFire.Graphics.Models.Analysis
{
    /// <summary>
    /// Per-vertex curvature of a triangulated surface. The two result arrays of an analysis hold the
    /// principal curvatures of each vertex (the larger first); every curvature type is computed
    /// from them: Gaussian k1 * k2, Mean (k1 + k2) / 2, Maximum the one of larger magnitude, Radius
    /// 1 / max(|k1|, |k2|) (0 on flat parts).
    /// </summary>
    public static class CurvatureAnalysisUtilities
    {
        private const double FlatTolerance = 1e-5;

        public static Point3D[] ConvertToSPoint3DArray(this Point[] points) => points.ToPoint3Ds();

        /// <summary>
        /// True for fewer than three points or points that all lie on one line.
        /// </summary>
        public static bool IsDegenerateShell(this Point3D[] points)
        {
            if (points.Length < 3)
                return true;

            var farthest = points.OrderByDescending(point => (point - points[0]).LengthSquared()).First();
            var axis = farthest - points[0];
            var length = axis.Length();
            if (length < FlatTolerance)
                return true;

            axis = axis / length;
            return points.All(point => (point - points[0]).Cross(axis).Length() < FlatTolerance * length);
        }

        /// <summary>
        /// The value of the curvature type at each vertex from its two principal curvatures.
        /// </summary>
        public static double[] CalculateColorBasedOnCurvatureType(this double[] firstPrincipal, double[] secondPrincipal, CurvatureType curvatureType)
        {
            var values = new double[firstPrincipal.Length];
            for (var i = 0; i < values.Length; i++)
            {
                double k1 = firstPrincipal[i], k2 = secondPrincipal[i];
                switch (curvatureType)
                {
                    case CurvatureType.Gaussian:
                        values[i] = k1 * k2;
                        break;
                    case CurvatureType.Mean:
                        values[i] = (k1 + k2) * 0.5;
                        break;
                    case CurvatureType.Maximum:
                        values[i] = Math.Abs(k1) > Math.Abs(k2) ? k1 : k2;
                        break;
                    default:
                        var maximum = Math.Max(Math.Abs(k1), Math.Abs(k2));
                        values[i] = maximum < FlatTolerance ? 0 : 1.0 / maximum;
                        break;
                }
            }
            return values;
        }

        /// <summary>
        /// Exact curvature comes from the surface definition of the CAD model; the import keeps
        /// only the tessellation here, so the analysis always falls back to the mesh estimate.
        /// </summary>
        public static bool GetBRepCurvature(CurvatureType curvatureType, SurfaceItemModel surfaceItem, Point[] points, int[] facelist,
            out double[] curvature, out double[] firstPrincipal, out double[] secondPrincipal)
        {
            curvature = new double[points.Length];
            firstPrincipal = new double[points.Length];
            secondPrincipal = new double[points.Length];
            return false;
        }

        /// <summary>
        /// False for each vertex on an edge that only one face uses, true for the others.
        /// </summary>
        public static bool[] FindSurfaceBoundary(int[] facelist, int pointCount)
        {
            var edgeUses = new Dictionary<(int, int), int>();
            foreach (var face in Faces(facelist))
            {
                for (var i = 0; i < face.Length; i++)
                {
                    var edge = (Math.Min(face[i], face[(i + 1) % face.Length]), Math.Max(face[i], face[(i + 1) % face.Length]));
                    edgeUses[edge] = edgeUses.TryGetValue(edge, out var uses) ? uses + 1 : 1;
                }
            }

            var isInterior = Enumerable.Repeat(true, pointCount).ToArray();
            foreach (var edge in edgeUses.Where(pair => pair.Value == 1).Select(pair => pair.Key))
            {
                isInterior[edge.Item1] = false;
                isInterior[edge.Item2] = false;
            }
            return isInterior;
        }

        /// <summary>
        /// Gives each boundary vertex the mean of the values of its interior neighbours, as the
        /// mesh estimate is poor along the edge of a surface; a boundary vertex without interior
        /// neighbours keeps its value.
        /// </summary>
        public static void InterpolateColorOnBoundary(int[] facelist, double[] values, bool[] isInterior)
        {
            var neighbours = new Dictionary<int, HashSet<int>>();
            foreach (var face in Faces(facelist))
            {
                foreach (var vertex in face.Where(vertex => !isInterior[vertex]))
                {
                    if (!neighbours.TryGetValue(vertex, out var set))
                        neighbours[vertex] = set = new HashSet<int>();
                    set.UnionWith(face.Where(other => isInterior[other]));
                }
            }

            var interiorValues = (double[])values.Clone();
            foreach (var pair in neighbours.Where(pair => pair.Value.Count != 0))
                values[pair.Key] = pair.Value.Average(vertex => interiorValues[vertex]);
        }

        public static double[] PointwiseMultiply(double[] first, double[] second) => first.Zip(second, (a, b) => a * b).ToArray();

        public static double[] PointwiseAddAndMultiplyByScalar(double[] first, double[] second, double scalar) => first.Zip(second, (a, b) => (a + b) * scalar).ToArray();

        /// <summary>
        /// The outer loops of a facelist (count, then indices) as vertex index arrays; holes, given
        /// with a negative count, are skipped.
        /// </summary>
        internal static IEnumerable<int[]> Faces(int[] facelist)
        {
            for (var i = 0; i < facelist.Length; i += Math.Abs(facelist[i]) + 1)
            {
                if (facelist[i] > 0)
                    yield return facelist.Skip(i + 1).Take(facelist[i]).ToArray();
            }
        }
    }

    /// <summary>
    /// A triangulated surface whose vertex curvature is estimated from the mesh: the Gaussian
    /// curvature from the angle deficit and the mean curvature from the cotangent Laplacian, both
    /// per barycentric vertex area.
    /// </summary>
    public class Shell
    {
        private readonly Point3D[] _points;
        private readonly int[] _facelist;

        public Shell(Point3D[] points, int[] facelist)
        {
            _points = points;
            _facelist = facelist;
        }

        /// <summary>
        /// The value of the curvature type at each vertex, with the two principal curvatures it
        /// came from.
        /// </summary>
        public double[] GetCurvature(CurvatureType curvatureType, out double[] firstPrincipal, out double[] secondPrincipal)
        {
            var count = _points.Length;
            var area = new double[count];
            var angleSum = new double[count];
            var laplacian = new Vector3D[count];
            var normal = new Vector3D[count];
            var isInterior = CurvatureAnalysisUtilities.FindSurfaceBoundary(_facelist, count);

            foreach (var face in CurvatureAnalysisUtilities.Faces(_facelist))
            {
                // Polygons are split into a fan of triangles around their first vertex.
                for (var t = 1; t + 1 < face.Length; t++)
                    AddTriangle(new[] { face[0], face[t], face[t + 1] }, area, angleSum, laplacian, normal);
            }

            firstPrincipal = new double[count];
            secondPrincipal = new double[count];
            for (var i = 0; i < count; i++)
            {
                if (area[i] <= 0)
                    continue;

                var gaussian = ((isInterior[i] ? 2 : 1) * Math.PI - angleSum[i]) / area[i];
                var meanVector = laplacian[i] / (2 * area[i]);
                var mean = 0.5 * meanVector.Length() * (meanVector.Dot(normal[i]) < 0 ? -1 : 1);
                var spread = Math.Sqrt(Math.Max(mean * mean - gaussian, 0));
                firstPrincipal[i] = mean + spread;
                secondPrincipal[i] = mean - spread;
            }

            return firstPrincipal.CalculateColorBasedOnCurvatureType(secondPrincipal, curvatureType);
        }

        private void AddTriangle(int[] vertices, double[] area, double[] angleSum, Vector3D[] laplacian, Vector3D[] normal)
        {
            var faceNormal = (_points[vertices[1]] - _points[vertices[0]]).Cross(_points[vertices[2]] - _points[vertices[0]]);
            var triangleArea = faceNormal.Length() / 2;
            if (triangleArea <= 0)
                return;

            for (var corner = 0; corner < 3; corner++)
            {
                int i = vertices[corner], j = vertices[(corner + 1) % 3], k = vertices[(corner + 2) % 3];
                Vector3D toJ = _points[j] - _points[i], toK = _points[k] - _points[i];
                var cotangent = toJ.Dot(toK) / toJ.Cross(toK).Length();

                area[i] += triangleArea / 3;
                angleSum[i] += Math.Acos(Math.Max(-1, Math.Min(1, toJ.Dot(toK) / (toJ.Length() * toK.Length()))));
                normal[i] = normal[i] + faceNormal;
                // The angle at i weighs the opposite edge j-k for both of its ends.
                laplacian[j] = laplacian[j] + cotangent * (_points[j] - _points[k]);
                laplacian[k] = laplacian[k] + cotangent * (_points[k] - _points[j]);
            }
        }
    }
}
