/*
 * Samples a three-point arc as its start, the points BinarySlice adds for BenchmarkSlice steps and
 * its end, and passes that list to VolumeCalculator2.Length.
 */
using System.Collections.Generic;
using SpinFire.LinearAlgebra.Primitives;

internal static partial class CurveSimplifier {
    private static Point3D[] ToSlicedMesh(this Point3D[] points)
    {
        var result = new List<Point3D> {points[0]};
        BinarySlice(points, result, BenchmarkSlice);
        result.Add(points[2]);
        return result.ToArray();
    }

    public static double ComputeVolume(Point3D[] points)
    {
        return VolumeCalculator2.Length(points.ToSlicedMesh());
    }
}
