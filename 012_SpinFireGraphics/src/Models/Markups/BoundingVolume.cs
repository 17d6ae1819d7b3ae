using System;
using System.Collections.Generic;
using System.Linq;
using SpinFire.Graphics.Utilities;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.Graphics.Models.Markups
{
    /// <summary>
    /// The free space of a box that other boxes leave: axis-aligned cells with the closed shell of
    /// their outer faces (quads, each a count of 4 and four point indices), their volume and the
    /// centre of that volume.
    /// </summary>
    internal class BoundingVolume
    {
        private readonly double _volume;
        private readonly Point3D _center;

        public Point3D[] Points { get; }

        public int[] Faces { get; }

        public BoundingVolume(Point3D[] points, int[] faces, double volume, Point3D center)
        {
            Points = points;
            Faces = faces;
            _volume = volume;
            _center = center;
        }

        /// <summary>False when no space is left.</summary>
        public bool TryGetPointVolume(out Point3D center, out double volume)
        {
            center = _center;
            volume = _volume;
            return volume > 0;
        }
    }

    internal static class BoundingVolumeBuilder
    {
        /// <summary>
        /// Cuts the box at every face of the filling boxes that crosses it and keeps the cells no
        /// filling box covers.
        /// </summary>
        public static BoundingVolume Build(BoundingBox bounds, BoundingBox[] fillers)
        {
            double[] Min(BoundingBox box) => new[] { box.Min.X, box.Min.Y, box.Min.Z };
            double[] Max(BoundingBox box) => new[] { box.Max.X, box.Max.Y, box.Max.Z };
            double[] low = Min(bounds), high = Max(bounds);
            var cuts = Enumerable.Range(0, 3).Select(a => fillers.SelectMany(f => new[] { Min(f)[a], Max(f)[a] })
                .Concat(new[] { low[a], high[a] }).Where(c => c >= low[a] && c <= high[a]).Distinct().OrderBy(c => c).ToArray()).ToArray();
            bool Kept(int[] cell) => cell.Select((c, a) => c >= 0 && c < cuts[a].Length - 1).All(inside => inside)
                && !fillers.Any(f => Enumerable.Range(0, 3).All(a =>
                {
                    double middle = (cuts[a][cell[a]] + cuts[a][cell[a] + 1]) / 2;
                    return middle > Min(f)[a] && middle < Max(f)[a];
                }));

            var points = new List<Point3D>();
            var pointIndices = new Dictionary<(int, int, int), int>();
            int PointAt(int[] corner)
            {
                var key = (corner[0], corner[1], corner[2]);
                if (!pointIndices.TryGetValue(key, out int index))
                {
                    pointIndices.Add(key, index = points.Count);
                    points.Add(new Point3D(cuts[0][corner[0]], cuts[1][corner[1]], cuts[2][corner[2]]));
                }
                return index;
            }

            var faces = new List<int>();
            double volume = 0, x = 0, y = 0, z = 0;
            for (int i = 0; i < cuts[0].Length - 1; i++)
            for (int j = 0; j < cuts[1].Length - 1; j++)
            for (int k = 0; k < cuts[2].Length - 1; k++)
            {
                int[] cell = { i, j, k };
                if (!Kept(cell))
                    continue;
                double cellVolume = (cuts[0][i + 1] - cuts[0][i]) * (cuts[1][j + 1] - cuts[1][j]) * (cuts[2][k + 1] - cuts[2][k]);
                volume += cellVolume;
                x += cellVolume * (cuts[0][i] + cuts[0][i + 1]) / 2;
                y += cellVolume * (cuts[1][j] + cuts[1][j + 1]) / 2;
                z += cellVolume * (cuts[2][k] + cuts[2][k + 1]) / 2;
                // A face is outer where the neighbour across it is not kept; the corners run
                // counterclockwise seen from outside.
                for (int a = 0; a < 3; a++)
                for (int side = 0; side < 2; side++)
                {
                    int[] neighbour = (int[])cell.Clone();
                    neighbour[a] += side == 0 ? -1 : 1;
                    if (Kept(neighbour))
                        continue;
                    int u = (a + 1) % 3, v = (a + 2) % 3;
                    var corners = new[] { (0, 0), (1, 0), (1, 1), (0, 1) }.Select(((int du, int dv) step) =>
                    {
                        int[] corner = (int[])cell.Clone();
                        corner[a] += side;
                        corner[u] += step.du;
                        corner[v] += step.dv;
                        return PointAt(corner);
                    }).ToArray();
                    faces.Add(4);
                    faces.AddRange(side == 1 ? corners : Enumerable.Reverse(corners));
                }
            }

            var center = volume > 0 ? new Point3D(x / volume, y / volume, z / volume) : Point3D.Midpoint(bounds.Min, bounds.Max);
            return new BoundingVolume(points.ToArray(), faces.ToArray(), volume, center);
        }
    }
}
