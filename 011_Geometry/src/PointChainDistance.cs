/*
 * Finds the point of a segment chain nearest a given point by testing each consecutive pair of
 * chain points with PointSegmentDistance. The squared variants feed the square-root ones, and
 * DistanceWithIndex also reports which segment won.
 */
using System;
using SpinFire.LinearAlgebra.Primitives;

internal static class PointChainDistance
{
    public static double Distance(this in Point3D point, Point3D[] chain, out Point3D nearest)
    {
        return Math.Sqrt(PointChainDistance.NearestDistance(in point, chain, out nearest));
    }
    public static double DistanceWithIndex(this in Point3D point, Point3D[] chain, out Point3D nearest, out int segmentIndex)
    {
        return Math.Sqrt(PointChainDistance.NearestSegmentDistance(in point, chain, out nearest, out segmentIndex));
    }
    public static double NearestDistance(this in Point3D point, Point3D[] chain, out Point3D nearest)
    {
        int segmentIndex;
        return NearestSegmentDistance(in point, chain, out nearest, out segmentIndex);
    }
    public static double NearestSegmentDistance(this in Point3D point, Point3D[] chain, out Point3D nearest, out int segmentIndex)
    {
        double best = double.MaxValue;
        // With a single point the loop never runs, so the result is double.MaxValue with that
        // point as nearest; an empty chain throws IndexOutOfRangeException here.
        nearest = chain[0];
        segmentIndex = 0;
        for (int index = 1; index < chain.Length; index++)
        {
            double distance;
            Point3D candidate;
            distance = PointSegmentDistance.SquaredDistance(in point, new Point3D[] { chain[index - 1], chain[index] }, out candidate);
            if (distance < best)
            {
                best = distance;
                nearest = candidate;
                // Segment index k joins chain[k] and chain[k+1], and strict less-than keeps the
                // earliest segment on ties.
                segmentIndex = index - 1;
            }
        }
        return best;
    }
}
