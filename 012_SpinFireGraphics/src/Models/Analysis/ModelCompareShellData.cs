using System;
using System.Collections.Generic;
using System.Linq;
using HPS;

namespace SpinFire.Graphics.Models.Analysis
{
    /// <summary>
    /// The tessellation of a set of parts as one shell in world space: points and a facelist
    /// (count, then point indices, for each face).
    /// </summary>
    public sealed class ShellData
    {
        public Point[] Point { get; }

        public int[] Face { get; }

        public ShellData(Point[] point, int[] face)
        {
            Point = point;
            Face = face;
        }
    }

    /// <summary>
    /// Splits the faces of two tessellated sets into those both hold and those only one holds. A
    /// face counts as held by the other set when the other set has a face with the same corners,
    /// in any order, within a millionth of the sets' size.
    /// </summary>
    public static class SegmentUtilities
    {
        /// <summary>The faces of the first set that the second set does not hold.</summary>
        public static ShellData CalculateUnsharedShellData(ShellData first, ShellData second) => SelectFaces(first, second, false);

        /// <summary>The faces of the first set that the second set holds as well.</summary>
        public static ShellData CalculateSharedShellData(ShellData first, ShellData second) => SelectFaces(first, second, true);

        private static ShellData SelectFaces(ShellData shell, ShellData other, bool shared)
        {
            var extent = shell.Point.Concat(other.Point).DefaultIfEmpty(new Point(0, 0, 0))
                .Select(p => Math.Max(Math.Abs(p.x), Math.Max(Math.Abs(p.y), Math.Abs(p.z)))).Max();
            var step = Math.Max(extent, 1e-30) * 1e-6;
            var otherFaces = new HashSet<string>(Faces(other.Face).Select(face => FaceKey(other.Point, face, step)));

            var points = new List<Point>();
            var faces = new List<int>();
            var newIndices = new Dictionary<int, int>();
            foreach (var face in Faces(shell.Face).Where(face => otherFaces.Contains(FaceKey(shell.Point, face, step)) == shared))
            {
                faces.Add(face.Length);
                foreach (var index in face)
                {
                    if (!newIndices.TryGetValue(index, out var newIndex))
                    {
                        newIndices[index] = newIndex = points.Count;
                        points.Add(shell.Point[index]);
                    }
                    faces.Add(newIndex);
                }
            }
            return new ShellData(points.ToArray(), faces.ToArray());
        }

        private static string FaceKey(Point[] points, int[] face, double step)
        {
            return string.Join(";", face.Select(index => points[index])
                .Select(p => $"{Math.Round(p.x / step)},{Math.Round(p.y / step)},{Math.Round(p.z / step)}")
                .OrderBy(corner => corner, StringComparer.Ordinal));
        }

        private static IEnumerable<int[]> Faces(int[] facelist) => CurvatureAnalysisUtilities.Faces(facelist);
    }

    public static class ByteUtilities
    {
        /// <summary>The shell kit that draws the shell data.</summary>
        public static ShellKit VertexConversion(ShellData shellData) => new ShellKit().SetPoints(shellData.Point).SetFacelist(shellData.Face);
    }
}
