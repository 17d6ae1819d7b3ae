/*
 * Returns the square root of LinePairDistance.SquaredDistance for two point arrays, passing both
 * closest points through unchanged.
 */
using System;

internal static partial class LinePairDistance
{
    public static double Distance(this SpinFire.LinearAlgebra.Primitives.Point3D[] first, SpinFire.LinearAlgebra.Primitives.Point3D[] second, out SpinFire.LinearAlgebra.Primitives.Point3D firstPoint, out SpinFire.LinearAlgebra.Primitives.Point3D secondPoint)
    {
        return Math.Sqrt(LinePairDistance.SquaredDistance(first, second, out firstPoint, out secondPoint));
    }
}
