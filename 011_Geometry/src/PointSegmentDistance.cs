/*
 * Returns the square root of PointSegmentDistance.SquaredDistance for a point and a two-point
 * segment, passing the nearest point through.
 */
using System;

internal static partial class PointSegmentDistance
{
    public static double Distance(this in SpinFire.LinearAlgebra.Primitives.Point3D point, SpinFire.LinearAlgebra.Primitives.Point3D[] segment, out SpinFire.LinearAlgebra.Primitives.Point3D nearest)
    {
        return Math.Sqrt(PointSegmentDistance.SquaredDistance(in point, segment, out nearest));
    }
}
