using System.Collections.Generic;
using SpinFire.LinearAlgebra.Primitives;

internal static partial class CurveSimplifier {
    private const double INV_artanh3 = 0.01;
    /// <summary>
    /// Slice count passed to BinarySlice.
    /// </summary>
    private const int BenchmarkSlice = 9;
}

internal static partial class CurveSimplifier {
    /// <summary>
    /// Adds the inner points of the arc from points[0] through points[1] to points[2], cut into
    /// <paramref name="slices"/> equal steps, after the start point already in the result. Points
    /// on one line give the middle point alone.
    /// </summary>
    private static void BinarySlice(Point3D[] points, List<Point3D> result, int slices)
    {
        if (!CircularGeometry.CircleCenterAndRadiusByThreePoints(in points[0], in points[1], in points[2], out CircularGeometry circle)) {
            result.Add(points[1]);
            return;
        }

        Vector3D normal = circle.Normal;
        Vector3D start = points[0] - circle.Center;
        Vector3D end = points[2] - circle.Center;
        // The normal follows the winding first -> second -> third, so the arc through the middle
        // point runs counter-clockwise about it.
        double sweep = System.Math.Atan2(start.Cross(end).Dot(normal), start.Dot(end));
        if (sweep <= 0.0)
            sweep += 2.0 * System.Math.PI;
        Vector3D side = normal.Cross(start);
        for (int i = 1; i < slices; i++) {
            double angle = sweep * i / slices;
            result.Add(circle.Center + start * System.Math.Cos(angle) + side * System.Math.Sin(angle));
        }
    }
}
