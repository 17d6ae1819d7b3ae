/*
 * Gives the distance between two two-point segments through SegmentIntersection.SquaredDistance,
 * dropping the segment parameters and keeping the closest points and region.
 */
using System;
using SpinFire.LinearAlgebra.Primitives;

internal static partial class SegmentIntersection
{
    public const double Epsilon = 1E-09;
    /// <summary>
    /// Equals Epsilon squared: 1E-09 × 1E-09 = 1E-18.
    /// </summary>
    private const double EpsilonSquared = 1E-18;
    public static double Distance(this Point3D[] first, Point3D[] second, out Point3D firstPoint, out Point3D secondPoint, out SegmentRegion region)
    {
        // Only this method takes a square root; SegmentDistance returns the squared value.
        return Math.Sqrt(SegmentIntersection.SegmentDistance(first, second, out firstPoint, out secondPoint, out region));
    }
    public static double SegmentDistance(this Point3D[] first, Point3D[] second, out Point3D firstPoint, out Point3D secondPoint, out SegmentRegion region)
    {
        double firstParameter;
        double secondParameter;
        return SegmentIntersection.SquaredDistance(first, second, out firstPoint, out secondPoint, out firstParameter, out secondParameter, out region);
    }
    public enum SegmentRegion
    {
        Parallel,
        Interior,
        Endpoint
    }
}
