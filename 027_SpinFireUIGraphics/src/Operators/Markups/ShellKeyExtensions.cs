using System;
using System.Collections.Generic;
using System.Linq;
using HPS;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.Visualize.Utilities;

namespace SpinFire.UI.Graphics.Operators.Markups
{
    public static class ShellKeyExtensions
    {
        private const int RoundingDigits = 6;

        /// <summary>
        /// The shell's points placed by <paramref name="matrix"/> and rounded to six decimals, split into
        /// the boundary (ends of edges that only one face uses) and the inner points (all others).
        /// </summary>
        public static (Point3D[] Boundary, Point3D[] InnerPoints) GetBoundaryAndInnerPointsInRoundedPrecision(this ShellKey shellKey, MatrixKit matrix)
        {
            shellKey.ShowPoints(out Point[] points);
            shellKey.ShowFacelist(out int[] faceList);
            Point3D[] placed = (matrix == null ? points : matrix.Transform(points)).Select(p => p.ToPoint3D())
                .Select(p => new Point3D(Math.Round(p.X, RoundingDigits), Math.Round(p.Y, RoundingDigits), Math.Round(p.Z, RoundingDigits))).ToArray();

            var edgeUses = new Dictionary<(int, int), int>();
            for (int i = 0; i < faceList.Length; i += faceList[i] + 1)
            {
                int count = faceList[i];
                for (int k = 0; k < count; k++)
                {
                    int a = faceList[i + 1 + k], b = faceList[i + 1 + (k + 1) % count];
                    var edge = a < b ? (a, b) : (b, a);
                    edgeUses[edge] = edgeUses.TryGetValue(edge, out int uses) ? uses + 1 : 1;
                }
            }

            var boundaryIndices = new HashSet<int>(edgeUses.Where(e => e.Value == 1).SelectMany(e => new[] { e.Key.Item1, e.Key.Item2 }));
            return (boundaryIndices.Select(i => placed[i]).Distinct().ToArray(),
                placed.Where((p, i) => !boundaryIndices.Contains(i)).Distinct().ToArray());
        }
    }
}
