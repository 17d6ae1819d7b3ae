/*
 * Returns the square root of PointPolylineDistance.SquaredDistance, passing on the nearest
 * polyline point and its parameter unchanged.
 */
using System;

internal static partial class PointPolylineDistance
{
    public static double Distance(this in SpinFire.LinearAlgebra.Primitives.Point3D point, SpinFire.LinearAlgebra.Primitives.Point3D[] polyline, out SpinFire.LinearAlgebra.Primitives.Point3D nearest, out double parameter)
    {
        return Math.Sqrt(PointPolylineDistance.SquaredDistance(in point, polyline, out nearest, out parameter));
    }
}
