/*
 * Finds the closest points between the point array first and a polyline second. It pairs first
 * with each segment of second through SegmentPairDistance and keeps the smallest squared distance,
 * its points and its parameter; Distance takes the square root.
 */
using System;

internal static class PolylinePairDistance
{
    public static double Distance(this SpinFire.LinearAlgebra.Primitives.Point3D[] first, SpinFire.LinearAlgebra.Primitives.Point3D[] second, out SpinFire.LinearAlgebra.Primitives.Point3D firstPoint, out SpinFire.LinearAlgebra.Primitives.Point3D secondPoint, out double parameter)
    {
        return Math.Sqrt(PolylinePairDistance.SquaredDistance(first, second, out firstPoint, out secondPoint, out parameter));
    }
    public static double SquaredDistance(this SpinFire.LinearAlgebra.Primitives.Point3D[] first, SpinFire.LinearAlgebra.Primitives.Point3D[] second, out SpinFire.LinearAlgebra.Primitives.Point3D firstPoint, out SpinFire.LinearAlgebra.Primitives.Point3D secondPoint, out double parameter)
    {
        double best = double.MaxValue;
        firstPoint = SpinFire.LinearAlgebra.Primitives.Point3D.Origin;
        secondPoint = SpinFire.LinearAlgebra.Primitives.Point3D.Origin;
        parameter = 0d;
        // A one-point second has no segments, so it is measured as a point against first by
        // PointPolylineDistance, and that point becomes secondPoint.
        if (second.Length == 1)
        {
            secondPoint = second[0];
            return PointPolylineDistance.SquaredDistance(in secondPoint, first, out firstPoint, out parameter);
        }
        // An empty second runs no loop and returns double.MaxValue with origin points and
        // parameter 0.
        for (int index = 0; index < second.Length - 1; index++)
        {
            double distance;
            SpinFire.LinearAlgebra.Primitives.Point3D pointOnFirst, pointOnSecond;
            double segmentParameter;
            distance = SegmentPairDistance.SquaredDistance(first, new SpinFire.LinearAlgebra.Primitives.Point3D[] { second[index], second[index + 1] }, out pointOnFirst, out pointOnSecond, out segmentParameter);
            // Strict less-than keeps the earliest segment of second on ties.
            if (distance < best)
            {
                firstPoint = pointOnFirst;
                secondPoint = pointOnSecond;
                parameter = segmentParameter;
                best = distance;
            }
        }
        return best;
    }
}
