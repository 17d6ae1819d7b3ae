/*
 * Returns the square root of PointQuadDistance.SquaredDistance for a point and three corner
 * points, with the nearest point passed through.
 */
using System;
using SpinFire.LinearAlgebra.Primitives;

internal static partial class PointQuadDistance
{
    public static double Distance(this in Point3D point, in Point3D first, in Point3D second, in Point3D third, out Point3D nearest)
    {
        return Math.Sqrt(PointQuadDistance.SquaredDistance(in point, in first, in second, in third, out nearest));
    }
}
