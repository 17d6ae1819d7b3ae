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

    public static double Area(in Point3D first, in Point3D second, in Point3D third) =>
        0.5 * (second - first).Cross(third - first).Length();

    public static Vector3D Normal(in Point3D first, in Point3D second, in Point3D third) =>
        (second - first).Cross(third - first).Normalize();
}
