using System.Collections.Generic;
using SpinFire.LinearAlgebra.Primitives;

/// <summary>
/// A box fitted to a shape: a parallelepiped spanned by three edge vectors from one corner, with
/// the transform it was fitted under.
/// </summary>
internal class Fit
{
    private readonly Point3D origin;
    private readonly Vector3D axisX;
    private readonly Vector3D axisY;
    private readonly Vector3D axisZ;
    private readonly Matrix4x4D transform;

    public Fit(in Point3D origin, in Vector3D axisX, in Vector3D axisY, in Vector3D axisZ, in Matrix4x4D transform)
    {
        this.origin = origin;
        this.axisX = axisX;
        this.axisY = axisY;
        this.axisZ = axisZ;
        this.transform = transform;
    }

    /// <summary>The axis-aligned box itself, untransformed.</summary>
    public Fit(BoundingBox2 bounds) : this(bounds.MinCorner, new Vector3D(bounds.SpanX, 0.0, 0.0),
        new Vector3D(0.0, bounds.SpanY, 0.0), new Vector3D(0.0, 0.0, bounds.SpanZ), Matrix4x4D.Identity)
    {
    }

    public Point3D Origin => origin;

    /// <summary>The three edge vectors.</summary>
    public void GetAxes(out Vector3D x, out Vector3D y, out Vector3D z)
    {
        x = axisX;
        y = axisY;
        z = axisZ;
    }

    public double Volume() => System.Math.Abs(axisX.Dot(axisY.Cross(axisZ)));

    public Matrix4x4D Transform => transform;

    /// <summary>The rounding of the box edges: a fitted parallelepiped has sharp edges, so 0.</summary>
    public double GetRadius() => 0.0;

    /// <summary>The eight corners.</summary>
    public IEnumerable<Point3D> GetAllPoints()
    {
        for (int i = 0; i < 8; i++)
            yield return origin + ((i & 1) != 0 ? axisX : Vector3D.Zero) + ((i & 2) != 0 ? axisY : Vector3D.Zero) + ((i & 4) != 0 ? axisZ : Vector3D.Zero);
    }

    public bool Contains(BoundingBox2 box) => Contains(box, 0.0);

    /// <summary>True when every corner of the box lies inside the parallelepiped grown by <paramref name="distance"/> along each edge.</summary>
    public bool Contains(BoundingBox2 box, double distance)
    {
        foreach (Point3D corner in box.GetCorners())
        {
            if (!Contains(corner, distance))
                return false;
        }

        return true;
    }

    private bool Contains(in Point3D point, double distance)
    {
        // Coordinates along the edges from Cramer's rule on [axisX axisY axisZ] u = point - origin.
        Vector3D offset = point - origin;
        double volume = axisX.Dot(axisY.Cross(axisZ));
        if (volume == 0.0)
            return false;
        double u = offset.Dot(axisY.Cross(axisZ)) / volume;
        double v = axisX.Dot(offset.Cross(axisZ)) / volume;
        double w = axisX.Dot(axisY.Cross(offset)) / volume;
        return IsWithin(u, distance / axisX.Length()) && IsWithin(v, distance / axisY.Length()) && IsWithin(w, distance / axisZ.Length());
    }

    private static bool IsWithin(double coordinate, double tolerance) => coordinate >= -tolerance && coordinate <= 1.0 + tolerance;
}
