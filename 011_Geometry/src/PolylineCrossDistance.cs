/*
 * Finds the closest pair of points between two polylines by testing every segment of one against
 * every segment of the other and keeping the smallest squared distance. A segment whose endpoints
 * are equal is treated as a single point and measured with PointSegmentDistance. Other pairs go to
 * SegmentIntersection.SquaredDistance, and when that reports a parameter outside 0 to 1 the pair
 * is measured again from its four endpoints. Distance takes the square root of the result.
 */
using SpinFire.LinearAlgebra.Primitives;
using System;

internal static class PolylineCrossDistance
{
    public static double Distance(this Point3D[] first, Point3D[] second, out Point3D firstPoint, out Point3D secondPoint)
    {
        return Math.Sqrt(PolylineCrossDistance.MinimumDistance(first, second, out firstPoint, out secondPoint));
    }
    public static double MinimumDistance(this Point3D[] first, Point3D[] second, out Point3D firstPoint, out Point3D secondPoint)
    {
        firstPoint = Point3D.Origin;
        secondPoint = Point3D.Origin;
        double best = double.MaxValue;
        // A polyline with fewer than two points has no segments, so the result stays
        // double.MaxValue with both points at the origin; 3 and 4 points give 2 × 3 = 6 segment
        // pairs.
        for (int i = 0; i < first.Length - 1; i++)
        {
            for (int j = 0; j < second.Length - 1; j++)
            {
                Point3D pointOnSecond, pointOnFirst;
                double firstParameter, secondParameter;
                Point3D[] segmentA = new Point3D[] { first[i], first[i + 1] };
                Point3D[] segmentB = new Point3D[] { second[j], second[j + 1] };
                double distance;
                // This branch also takes the case where both segments collapse to points.
                if (segmentA[0].Equals(segmentA[1]))
                {
                    pointOnFirst = segmentA[0];
                    distance = PointSegmentDistance.SquaredDistance(in pointOnFirst, segmentB, out pointOnSecond);
                    // Zero parameters pass the range check below, so a degenerate pair never goes
                    // to the endpoint fallback.
                    firstParameter = 0d;
                    secondParameter = 0d;
                }
                else if (segmentB[0].Equals(segmentB[1]))
                {
                    pointOnSecond = segmentB[0];
                    distance = PointSegmentDistance.SquaredDistance(in pointOnSecond, segmentA, out pointOnFirst);
                    firstParameter = 0d;
                    secondParameter = 0d;
                }
                else
                {
                    SegmentIntersection.SegmentRegion region;
                    distance = SegmentIntersection.SquaredDistance(segmentA, segmentB, out pointOnFirst, out pointOnSecond, out firstParameter, out secondParameter, out region);
                }
                // A parameter outside 0 to 1 puts a closest point past a segment end, so the pair
                // is measured instead from each of the four endpoints to the other segment,
                // keeping the least.
                if (firstParameter < 0d || firstParameter > 1d || secondParameter < 0d || secondParameter > 1d)
                {
                    pointOnFirst = segmentA[0];
                    distance = PointSegmentDistance.SquaredDistance(in pointOnFirst, segmentB, out pointOnSecond);
                    Point3D candidateFirst = segmentA[1];
                    double candidateDistance;
                    Point3D candidateSecond;
                    candidateDistance = PointSegmentDistance.SquaredDistance(in candidateFirst, segmentB, out candidateSecond);
                    if (candidateDistance < distance)
                    {
                        pointOnFirst = candidateFirst;
                        pointOnSecond = candidateSecond;
                        distance = candidateDistance;
                    }
                    candidateSecond = segmentB[0];
                    candidateDistance = PointSegmentDistance.SquaredDistance(in candidateSecond, segmentA, out candidateFirst);
                    if (candidateDistance < distance)
                    {
                        pointOnFirst = candidateFirst;
                        pointOnSecond = candidateSecond;
                        distance = candidateDistance;
                    }
                    candidateSecond = segmentB[1];
                    candidateDistance = PointSegmentDistance.SquaredDistance(in candidateSecond, segmentA, out candidateFirst);
                    if (candidateDistance < distance)
                    {
                        pointOnFirst = candidateFirst;
                        pointOnSecond = candidateSecond;
                        distance = candidateDistance;
                    }
                }
                // Strict less-than keeps the first pair found when two pairs tie.
                if (distance < best)
                {
                    best = distance;
                    firstPoint = pointOnFirst;
                    secondPoint = pointOnSecond;
                }
            }
        }
        return best;
    }
}
