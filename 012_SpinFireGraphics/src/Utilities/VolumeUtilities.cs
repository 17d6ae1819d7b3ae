using System;
using System.Collections.Generic;
using System.Linq;
using HPS;
using SpinFire.Visualize.Utilities;

namespace SpinFire.Graphics.Utilities
{
    /// <summary>Volume of a tessellated solid by casting rays through it, and the hand-over of meshes to the renderer.</summary>
    public static class VolumeUtilities
    {
        /// <summary>Rays per side of the grid cast along Z over the solid's XY extent.</summary>
        private const int RaysPerSide = 64;

        /// <summary>Where in its grid cell a ray runs: off the centre, so rays miss the diagonals of axis-aligned faces.</summary>
        private const double OffsetX = 0.5123, OffsetY = 0.4871;

        /// <summary>
        /// Casts rays along Z through the shell on a grid over its XY extent and sums the lengths the
        /// rays run inside it. On success the volume and centre are replaced; they stay as they were
        /// (false) when the shell is empty or a ray crosses it an odd number of times (not closed).
        /// </summary>
        public static bool TryRayCasting(Point[] points, int[] faceList, ref double volume, ref Point center)
        {
            if (points == null || points.Length == 0 || faceList == null || faceList.Length == 0)
                return false;
            double minX = points.Min(p => p.x), maxX = points.Max(p => p.x), minY = points.Min(p => p.y), maxY = points.Max(p => p.y);
            double stepX = (maxX - minX) / RaysPerSide, stepY = (maxY - minY) / RaysPerSide;
            if (stepX <= 0d || stepY <= 0d)
                return false;
            var hits = new List<double>[RaysPerSide * RaysPerSide];
            for (int i = 0; i < faceList.Length; i += faceList[i] + 1)
            {
                for (int k = 2; k < faceList[i]; k++)
                    AddHits(points[faceList[i + 1]], points[faceList[i + k]], points[faceList[i + k + 1]], minX, minY, stepX, stepY, hits);
            }

            double total = 0d, sumX = 0d, sumY = 0d, sumZ = 0d;
            for (int cell = 0; cell < hits.Length; cell++)
            {
                if (hits[cell] == null)
                    continue;
                if (hits[cell].Count % 2 != 0)
                    return false;
                hits[cell].Sort();
                double x = minX + (cell % RaysPerSide + OffsetX) * stepX, y = minY + (cell / RaysPerSide + OffsetY) * stepY;
                for (int h = 0; h < hits[cell].Count; h += 2)
                {
                    double length = (hits[cell][h + 1] - hits[cell][h]) * stepX * stepY;
                    total += length;
                    sumX += x * length;
                    sumY += y * length;
                    sumZ += (hits[cell][h + 1] + hits[cell][h]) / 2d * length;
                }
            }
            if (total <= 0d)
                return false;
            volume = total;
            center = new Point((float)(sumX / total), (float)(sumY / total), (float)(sumZ / total));
            return true;
        }

        /// <summary>Adds the height at which the triangle crosses each ray whose XY position lies inside it.</summary>
        private static void AddHits(Point a, Point b, Point c, double minX, double minY, double stepX, double stepY, List<double>[] hits)
        {
            double denominator = (b.y - c.y) * (a.x - c.x) + (c.x - b.x) * (a.y - c.y);
            if (Math.Abs(denominator) < 1e-20)
                return;
            int firstColumn = Math.Max(0, (int)Math.Ceiling((Math.Min(a.x, Math.Min(b.x, c.x)) - minX) / stepX - OffsetX));
            int lastColumn = Math.Min(RaysPerSide - 1, (int)Math.Floor((Math.Max(a.x, Math.Max(b.x, c.x)) - minX) / stepX - OffsetX));
            int firstRow = Math.Max(0, (int)Math.Ceiling((Math.Min(a.y, Math.Min(b.y, c.y)) - minY) / stepY - OffsetY));
            int lastRow = Math.Min(RaysPerSide - 1, (int)Math.Floor((Math.Max(a.y, Math.Max(b.y, c.y)) - minY) / stepY - OffsetY));
            for (int row = firstRow; row <= lastRow; row++)
            {
                for (int column = firstColumn; column <= lastColumn; column++)
                {
                    double x = minX + (column + OffsetX) * stepX, y = minY + (row + OffsetY) * stepY;
                    double u = ((b.y - c.y) * (x - c.x) + (c.x - b.x) * (y - c.y)) / denominator;
                    double v = ((c.y - a.y) * (x - c.x) + (a.x - c.x) * (y - c.y)) / denominator;
                    // Half-open on one side, so a ray through a shared edge counts one of the two faces.
                    if (u < 0d || v < 0d || u + v >= 1d)
                        continue;
                    (hits[row * RaysPerSide + column] ??= new List<double>()).Add(u * a.z + v * b.z + (1d - u - v) * c.z);
                }
            }
        }

        /// <summary>The mesh as a renderer shell.</summary>
        public static ShellKit ToShellKit(this PolygonMesh mesh) =>
            new ShellKit().SetPoints(mesh.Vertices.ToHpsPoints()).SetFacelist(mesh.FaceList);
    }
}
