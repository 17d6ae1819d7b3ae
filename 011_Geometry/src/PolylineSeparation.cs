/*
 * Finds the closest points between two closed three-point outlines. Each edge of first is tested
 * against all of second with LinePairDistance, then each edge of second against first. The search
 * stops early once the squared distance reaches 1e-07 or less.
 */
using SpinFire.LinearAlgebra.Primitives;
using System;

internal static class PolylineSeparation
{
    public const double Tolerance = 1E-07;
    public static double Distance(this Point3D[] first, Point3D[] second, out Point3D firstPoint, out Point3D secondPoint)
    {
        return Math.Sqrt(PolylineSeparation.SquaredDistance(first, second, out firstPoint, out secondPoint));
    }
    public static double SquaredDistance(this Point3D[] first, Point3D[] second, out Point3D firstPoint, out Point3D secondPoint)
    {
        firstPoint = Point3D.Origin;
        secondPoint = Point3D.Origin;
        double best = double.MaxValue;
        // Starting previous at 2 and current at 0 walks the edges (2,0), (0,1), (1,2), closing the
        // outline; only indices 0 to 2 are read.
        int previous = 2;
        int current = 0;
        double distance;
        Point3D edgePoint, otherPoint;
        while (current < 3)
        {
            distance = LinePairDistance.SquaredDistance(new Point3D[] { first[previous], first[current] }, second, out edgePoint, out otherPoint);
            if (distance < best)
            {
                firstPoint = edgePoint;
                secondPoint = otherPoint;
                best = distance;
                // The early exit compares the squared distance, so it fires at a true distance of
                // about 0.000316.
                if (best <= 1e-07)
                {
                    return best;
                }
            }
            previous = current++;
        }
        int otherPrevious = 2;
        int otherCurrent = 0;
        while (otherCurrent < 3)
        {
            double otherDistance;
            Point3D pointOnEdge, pointOnFirst;
            otherDistance = LinePairDistance.SquaredDistance(new Point3D[] { second[otherPrevious], second[otherCurrent] }, first, out pointOnEdge, out pointOnFirst);
            if (otherDistance < best)
            {
                // The edge here belongs to second, so the two results are swapped back to keep
                // firstPoint on first.
                firstPoint = pointOnFirst;
                secondPoint = pointOnEdge;
                best = otherDistance;
                if (best <= 1e-07)
                {
                    return best;
                }
            }
            otherPrevious = otherCurrent++;
        }
        return best;
    }
}
