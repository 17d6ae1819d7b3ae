/*
 * Searches two facet lists for the closest pair of triangles that face each other. Each facet is
 * binned by the whole-degree angles its normal makes with the X and Y axes. A reversed normal has
 * angles of 180 minus the originals, so each cell of the first grid is matched with the mirrored
 * cell of the second grid and its neighbours. Pairs from those cells go through TryCloser, which
 * filters them with AreOpposed and lowers the running best distance shared across the search.
 * Cancellation makes FindClosestPair return null.
 */
using SpinFire.LinearAlgebra.Primitives;
using System;
using System.Collections.Generic;
using System.Threading;

internal static partial class TrianglePairFinder
{
    /// <summary>
    /// Two facets count as opposed only when their normals point within angleTolerance degrees of
    /// exactly opposite ways, Metric.FacesAway is false for them, and they share no vertex.
    /// </summary>
    private static bool AreOpposed(Facet2 first, Facet2 second, double angleTolerance)
    {
        double angle;
        SpinFire.LinearAlgebra.Primitives.Vector3D u = first.Normal;
        SpinFire.LinearAlgebra.Primitives.Vector3D v = second.Normal;
        // The angle is in degrees.
        angle = u.AngleWith(ref v) * SpinFire.LinearAlgebra.Utilities.AngleUtilities.RadiansToDegrees;
        // With angleTolerance 5, angles from 175 to 185 degrees pass, and anything closer to
        // parallel is rejected.
        if (angle > 180d + angleTolerance || angle < 180d - angleTolerance)
        {
            return false;
        }
        SpinFire.LinearAlgebra.Primitives.Point3D point = first.Center;
        // u and v are reused, so here v holds the first normal and u the second.
        v = first.Normal;
        SpinFire.LinearAlgebra.Primitives.Point3D otherPoint = second.Center;
        u = second.Normal;
        if (Metric.FacesAway(in point, in v, in otherPoint, in u))
        {
            return false;
        }
        // All nine vertex combinations are compared with Equals, so any exact shared vertex
        // rejects the pair.
        for (int i = 0; i < 3; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                point = first[i];
                if (point.Equals(second[j]))
                {
                    return false;
                }
            }
        }
        return true;
    }
    /// <summary>
    /// Both angles are rounded to the nearest multiple of step and clamped to the largest key,
    /// floor(180/step)×step, so each facet lands in a bin created by FindClosestPair; a facet with
    /// a NaN angle goes into no bin.
    /// </summary>
    private static void AddToAngleBins(List<Facet2> facets, double step, Dictionary<int, Dictionary<int, List<Facet2>>> bins)
    {
        SpinFire.LinearAlgebra.Primitives.Vector3D xAxis = new SpinFire.LinearAlgebra.Primitives.Vector3D(1d, 0d, 0d);
        SpinFire.LinearAlgebra.Primitives.Vector3D yAxis = new SpinFire.LinearAlgebra.Primitives.Vector3D(0d, 1d, 0d);
        foreach (Facet2 facet in facets)
        {
            SpinFire.LinearAlgebra.Primitives.Vector3D normal = facet.Normal;
            double angleX = xAxis.AngleWith(ref normal) * SpinFire.LinearAlgebra.Utilities.AngleUtilities.RadiansToDegrees;
            double angleY = yAxis.AngleWith(ref normal) * SpinFire.LinearAlgebra.Utilities.AngleUtilities.RadiansToDegrees;
            if (!double.IsNaN(angleX) && !double.IsNaN(angleY))
            {
                // With step 7 and an angle of 180: 180/7 rounds to 26 and floor(180/7) is 25, so
                // the key is 25×7 = 175, the last bin.
                int keyX = (int)(Math.Min(Math.Round(angleX / step, MidpointRounding.AwayFromZero), Math.Floor(180d / step)) * step);
                int keyY = (int)(Math.Min(Math.Round(angleY / step, MidpointRounding.AwayFromZero), Math.Floor(180d / step)) * step);
                bins[keyX][keyY].Add(facet);
            }
        }
    }
    /// <summary>
    /// Works in cell indices 0 to last, where the mirrored cell is last minus row and last minus
    /// column. It returns nine cells as bin keys (index × step): the mirrored cell and its eight
    /// neighbours.
    /// </summary>
    private static int[][] GetNeighborCells(int row, int column, int count, int step)
    {
        int[][] cells = new int[9][];
        int last = count - 1;
        int mirroredRow = last - row;
        int mirroredColumn = last - column;
        cells[0] = new int[] { mirroredRow + 1, mirroredColumn - 1 };
        cells[1] = new int[] { mirroredRow + 1, mirroredColumn };
        cells[2] = new int[] { mirroredRow + 1, mirroredColumn + 1 };
        cells[3] = new int[] { mirroredRow, mirroredColumn - 1 };
        cells[4] = new int[] { mirroredRow, mirroredColumn };
        cells[5] = new int[] { mirroredRow, mirroredColumn + 1 };
        cells[6] = new int[] { mirroredRow - 1, mirroredColumn - 1 };
        cells[7] = new int[] { mirroredRow - 1, mirroredColumn };
        cells[8] = new int[] { mirroredRow - 1, mirroredColumn + 1 };
        // A neighbour row past either end is folded back onto the edge row with its column
        // reflected. For example, count 181, row 0 and column 90 give the mirrored cell (180, 90),
        // and the row-181 cells become (180, 91), (180, 90), (180, 89).
        if (mirroredRow - 1 < 0)
        {
            cells[6] = new int[] { mirroredRow, last - cells[6][1] };
            cells[7] = new int[] { mirroredRow, last - cells[7][1] };
            cells[8] = new int[] { mirroredRow, last - cells[8][1] };
        }
        else if (mirroredRow + 1 > last)
        {
            cells[0] = new int[] { mirroredRow, last - cells[0][1] };
            cells[1] = new int[] { mirroredRow, last - cells[1][1] };
            cells[2] = new int[] { mirroredRow, last - cells[2][1] };
        }
        // Column overflow is folded the same way, keeping the edge column and reflecting the row,
        // after any row fold above.
        if (mirroredColumn - 1 < 0)
        {
            cells[0] = new int[] { last - cells[0][0], mirroredColumn };
            cells[3] = new int[] { last - cells[3][0], mirroredColumn };
            cells[6] = new int[] { last - cells[6][0], mirroredColumn };
        }
        else if (mirroredColumn + 1 > last)
        {
            cells[2] = new int[] { last - cells[2][0], mirroredColumn };
            cells[5] = new int[] { last - cells[5][0], mirroredColumn };
            cells[8] = new int[] { last - cells[8][0], mirroredColumn };
        }
        for (int index = 0; index < cells.Length; index++)
        {
            // Indices become dictionary keys here; with step 5, index 36 becomes key 180.
            cells[index] = new int[] { cells[index][0] * step, cells[index][1] * step };
        }
        return cells;
    }
    /// <summary>
    /// For an opposed pair, the closest points of the two triangles; true (and bestDistance
    /// lowered) when they are closer than bestDistance by more than the tolerance.
    /// </summary>
    private static bool TryCloser(Facet2 first, Facet2 second, double angleTolerance, double tolerance, ref double bestDistance, out Point3D firstPoint, out Point3D secondPoint)
    {
        firstPoint = Point3D.Origin;
        secondPoint = Point3D.Origin;
        if (!AreOpposed(first, second, angleTolerance))
            return false;
        SpinFire.Geometry.Algorithms.Packing3D.OverlapSolver.TriangleDistance(first, second, out double distance, out firstPoint, out secondPoint);
        // With bestDistance 2.0 and tolerance 0.1, a distance of 1.95 is rejected and 1.85 is
        // accepted.
        if (distance >= bestDistance - tolerance)
            return false;
        bestDistance = distance;
        return true;
    }

    /// <summary>
    /// Returns a two-element array, the point on the first facet then the point on the second, or
    /// null on cancellation. When no pair passes, the facets stay zero-size placeholders and both
    /// points stay at the origin.
    /// </summary>
    public static Point3D[] FindClosestPair(List<Facet2> first, List<Facet2> second, bool fullRange, double angleStep, double tolerance, CancellationToken cancellationToken, out Facet firstFacet, out Facet secondFacet)
    {
        // A step below 1 would never move the bin loops forward, so it becomes 1 degree; other
        // steps are kept to whole degrees to match the bin keys.
        double step = angleStep >= 0d && angleStep < 1d ? 1d : Math.Floor(angleStep);
        double bestDistance = double.MaxValue;
        Point3D bestFirst = Point3D.Origin;
        Point3D bestSecond = Point3D.Origin;
        firstFacet = new Facet2(in Point3D.Origin, in Point3D.Origin, in Point3D.Origin);
        secondFacet = new Facet2(in Point3D.Origin, in Point3D.Origin, in Point3D.Origin);
        Dictionary<int, Dictionary<int, List<Facet2>>> firstBins = new Dictionary<int, Dictionary<int, List<Facet2>>>();
        Dictionary<int, Dictionary<int, List<Facet2>>> secondBins = new Dictionary<int, Dictionary<int, List<Facet2>>>();
        double rowLimit;
        // Both grids get a key for each multiple of step from 0 to 180, for example 181 keys per
        // axis for step 1 or 26 for step 7.
        int angleX = 0;
        while (angleX <= 180)
        {
            firstBins[angleX] = new Dictionary<int, List<Facet2>>();
            secondBins[angleX] = new Dictionary<int, List<Facet2>>();
            if (cancellationToken.IsCancellationRequested)
            {
                return null;
            }
            int angleY = 0;
            while (angleY <= 180)
            {
                firstBins[angleX][angleY] = new List<Facet2>();
                secondBins[angleX][angleY] = new List<Facet2>();
                angleY += (int)step;
            }
            angleX += (int)step;
        }
        TrianglePairFinder.AddToAngleBins(first, step, firstBins);
        TrianglePairFinder.AddToAngleBins(second, step, secondBins);
        // Without fullRange only the first half of the rows is visited: count 181 gives a limit of
        // 90.5, so rows 0 to 90.
        rowLimit = fullRange ? firstBins.Count : firstBins.Count / 2d;
        for (int row = 0; row < rowLimit; row++)
        {
            for (int column = 0; column < firstBins.Count; column++)
            {
                int[][] cells = TrianglePairFinder.GetNeighborCells(row, column, firstBins.Count, (int)step);
                foreach (int[] cell in cells)
                {
                    // row and column are indices, so they are scaled by step to reach the bin
                    // keys.
                    foreach (Facet2 facetA in firstBins[(int)(row * step)][(int)(column * step)])
                    {
                        foreach (Facet2 facetB in secondBins[cell[0]][cell[1]])
                        {
                            if (cancellationToken.IsCancellationRequested)
                            {
                                return null;
                            }
                            Point3D pointA, pointB;
                            // The angle tolerance passed on is the raw angleStep, not the rounded
                            // step.
                            if (TrianglePairFinder.TryCloser(facetA, facetB, angleStep, tolerance, ref bestDistance, out pointA, out pointB))
                            {
                                firstFacet = facetA;
                                secondFacet = facetB;
                                bestFirst = pointA;
                                bestSecond = pointB;
                            }
                        }
                    }
                }
            }
        }
        return new Point3D[] { bestFirst, bestSecond };
    }
}
