/*
 * Fixes a triangle's normal from ComputeNormal and an axis-aligned box around its three corners
 * once at construction; both stay read-only afterwards.
 */
using MathNet.Numerics.LinearAlgebra;
using SpinFire.LinearAlgebra.Primitives;
using static System.Math;
using System;

internal sealed class TriangleBounds : Facet
{
    private readonly Vector3D direction;
    private readonly BoundingBox bounds;
    public Vector3D Direction
    {
        get
        {
            return this.direction;
        }
    }
    public BoundingBox Bounds
    {
        get
        {
            return this.bounds;
        }
    }
    public TriangleBounds(in Point3D first, in Point3D second, in Point3D third) : base(in first, in second, in third)
    {
        this.direction = ComputeNormal();
        // Starts from the empty box and hands it by ref to LoadFromPart, which fills it from the
        // box computed around the corners.
        BoundingBox box = BoundingBox.EmptyBounds;
        BoundsExtensions.TryGetBounds3D(new[] { first, second, third }, out BoundingBox2 corners);
        BoundingBox.LoadFromPart(corners, ref box);
        this.bounds = box;
    }
}
