using System;
using SpinFire.LinearAlgebra.Primitives;

/// <summary>
/// A triangle in space: three corner points with the normal, centre and area computed from them.
/// </summary>
internal class Facet : Triangle<Point3D>, IArea, IPointProvider<Point3D>, INormalProvider<Vector3D>
{
    public Facet(in Point3D first, in Point3D second, in Point3D third) : base(first, second, third)
    {
    }

    /// <summary>Unit normal, counter-clockwise winding; NaN components for a degenerate triangle.</summary>
    public Vector3D ComputeNormal() => Normal(in items[0], in items[1], in items[2]);

    /// <summary>The centroid.</summary>
    public Point3D ComputeCenter() =>
        new Point3D((items[0].X + items[1].X + items[2].X) / 3.0, (items[0].Y + items[1].Y + items[2].Y) / 3.0, (items[0].Z + items[1].Z + items[2].Z) / 3.0);

    public double Area() => Area(in items[0], in items[1], in items[2]);

    /// <summary>The largest distance from the centroid to a corner.</summary>
    public double ComputeExtent()
    {
        Point3D center = ComputeCenter();
        return Math.Max(center.DistanceTo(in items[0]), Math.Max(center.DistanceTo(in items[1]), center.DistanceTo(in items[2])));
    }

    /// <summary>Where a ray meets a triangle: the distance along the ray and the point.</summary>
    public readonly struct ShapeHit
    {
        public readonly double Distance;
        public readonly Point3D Point;

        public ShapeHit(double distance, in Point3D point)
        {
            Distance = distance;
            Point = point;
        }
    }

    /// <summary>
    /// Ray against the triangle (either side), origin included; the distance is in units of the
    /// direction's length. False when the ray misses or runs parallel to the triangle.
    /// </summary>
    public bool IntersectRay(in Point3D origin, in Vector3D direction, out ShapeHit hit)
    {
        hit = default;
        Vector3D e1 = items[1] - items[0], e2 = items[2] - items[0];
        Vector3D h = direction.Cross(e2);
        double det = e1.Dot(h);
        if (Math.Abs(det) < 1e-15)
            return false;
        Vector3D s = origin - items[0];
        double u = s.Dot(h) / det;
        Vector3D q = s.Cross(e1);
        double v = direction.Dot(q) / det;
        double t = e2.Dot(q) / det;
        if (u < 0.0 || v < 0.0 || u + v > 1.0 || t < 0.0)
            return false;
        hit = new ShapeHit(t, origin + direction * t);
        return true;
    }

    public static double Area(in Point3D first, in Point3D second, in Point3D third) =>
        0.5 * (second - first).Cross(third - first).Length();

    public static Vector3D Normal(in Point3D first, in Point3D second, in Point3D third) =>
        (second - first).Cross(third - first).Normalize();
}
