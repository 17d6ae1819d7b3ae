using System;
using System.Collections.Generic;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.LinearAlgebra.Geometry;

/// <summary>
/// Closest points between line segments, each given as a two-point array (start, end).
/// </summary>
public static class SegmentMath
{
    private const double Epsilon = 1e-12;

    /// <summary>
    /// The closest pair of points, one on each segment, and their distance. Parallel segments give
    /// the pair nearest to the first segment's start; a zero-length segment acts as a point.
    /// </summary>
    public static void GetClosestPoints(IList<Point3D> first, IList<Point3D> second, out Point3D onFirst, out Point3D onSecond, out double distance) =>
        distance = Math.Sqrt(GetClosestPoints(first, second, out onFirst, out onSecond, out _, out _, out _));

    /// <summary>
    /// The squared distance between two segments with the closest points and their parameters (0 at a
    /// segment's start, 1 at its end); parallel tells that the segments have no single closest pair.
    /// A one-point segment acts as a point.
    /// </summary>
    public static double GetClosestPoints(IList<Point3D> first, IList<Point3D> second, out Point3D onFirst, out Point3D onSecond,
        out double firstParameter, out double secondParameter, out bool parallel)
    {
        Point3D p1 = first[0], p2 = second[0];
        Vector3D d1 = first[first.Count - 1] - p1, d2 = second[second.Count - 1] - p2, r = p1 - p2;
        double a = d1.Dot(d1), e = d2.Dot(d2), f = d2.Dot(r);
        double s, t;
        parallel = false;

        if (a <= Epsilon && e <= Epsilon)
        {
            s = t = 0.0;
        }
        else if (a <= Epsilon)
        {
            s = 0.0;
            t = Clamp(f / e);
        }
        else
        {
            double c = d1.Dot(r);
            if (e <= Epsilon)
            {
                t = 0.0;
                s = Clamp(-c / a);
            }
            else
            {
                double b = d1.Dot(d2);
                double denominator = a * e - b * b;
                parallel = denominator <= Epsilon * a * e;
                s = parallel ? 0.0 : Clamp((b * f - c * e) / denominator);
                t = (b * s + f) / e;
                if (t < 0.0)
                {
                    t = 0.0;
                    s = Clamp(-c / a);
                }
                else if (t > 1.0)
                {
                    t = 1.0;
                    s = Clamp((b - c) / a);
                }
            }
        }

        firstParameter = s;
        secondParameter = t;
        onFirst = p1 + d1 * s;
        onSecond = p2 + d2 * t;
        return (onFirst - onSecond).LengthSquared();
    }

    private static double Clamp(double value) => Math.Min(1.0, Math.Max(0.0, value));
}
