using System;
using System.Runtime.CompilerServices;
using SpinFire.LinearAlgebra.Primitives;

internal sealed class IndexedFace : Facet, INormalHolder<Vector3D>, IPointHolder<Point3D> {
    public int[] Indices {
        get {
            return this.b;
        }
    }

    public Point3D Center {
        get {
            return this.c;
        }
    }

    public Vector3D Normal {
        get {
            return this.d;
        }
    }

    public double Weight {
        get {
            return this.e;
        }
        set {
            this.e = value;
        }
    }

    /// <summary>
    /// The box is built per axis from the three corners, so a degenerate triangle still gives a
    /// valid, possibly flat, box.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public BoundingBox2 ComputeBounds()
    {
        Triangle<Point3D> triangle = this;
        var min = new Point3D(
            Math.Min(Math.Min(triangle.b.X, triangle.c.X), triangle.d.X),
            Math.Min(Math.Min(triangle.b.Y, triangle.c.Y), triangle.d.Y),
            Math.Min(Math.Min(triangle.b.Z, triangle.c.Z), triangle.d.Z)
        );
        var max = new Point3D(
            Math.Max(Math.Max(triangle.b.X, triangle.c.X), triangle.d.X),
            Math.Max(Math.Max(triangle.b.Y, triangle.c.Y), triangle.d.Y),
            Math.Max(Math.Max(triangle.b.Z, triangle.c.Z), triangle.d.Z)
        );
        return new BoundingBox2(in min, in max);
    }

    /// <summary>
    /// Only the first three points are used. Weight starts at -1, and the center is computed after
    /// the corners are set.
    /// </summary>
    public IndexedFace(Point3D[] points, int[] indices, in Vector3D normal) : base(in points[0], in points[1], in points[2])
    {
        this.b = indices;
        this.Weight = -1d;
        this.d = normal;
        this.c = ComputeCenter();
    }
}
