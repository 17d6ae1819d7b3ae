/*
 * Returns the square root of SegmentPairDistance.SquaredDistance for two point arrays, passing the
 * closest points and parameter through unchanged.
 */
using System;

internal static partial class SegmentPairDistance
{
    public static double Distance(this SpinFire.LinearAlgebra.Primitives.Point3D[] first, SpinFire.LinearAlgebra.Primitives.Point3D[] second, out SpinFire.LinearAlgebra.Primitives.Point3D firstPoint, out SpinFire.LinearAlgebra.Primitives.Point3D secondPoint, out double parameter)
    {
        return Math.Sqrt(SegmentPairDistance.SquaredDistance(first, second, out firstPoint, out secondPoint, out parameter));
    }
}
