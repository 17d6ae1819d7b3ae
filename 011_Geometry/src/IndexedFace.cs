/*
 * A Facet carrying vertex indices, a given normal, a computed center and a settable weight, with a
 * helper for its axis-aligned bounds.
 */
using System;
using System.Runtime.CompilerServices;
using SpinFire.LinearAlgebra.Primitives;

internal sealed class IndexedFace : Facet, INormalHolder<Vector3D>, IPointHolder<Point3D> {
    private readonly int[] b;
    private readonly Point3D c;
    private readonly Vector3D d;
    private double e;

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
    /// Per-axis min and max of the three corners: (0,0,0), (2,1,0), (1,3,5) give min (0,0,0) and
    /// max (2,3,5).
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public BoundingBox2 ComputeBounds()
    {
        Triangle<Point3D> triangle = this;
        var min = new Point3D(
            Math.Min(Math.Min(triangle.First.X, triangle.Second.X), triangle.Third.X),
            Math.Min(Math.Min(triangle.First.Y, triangle.Second.Y), triangle.Third.Y),
            Math.Min(Math.Min(triangle.First.Z, triangle.Second.Z), triangle.Third.Z)
        );
        var max = new Point3D(
            Math.Max(Math.Max(triangle.First.X, triangle.Second.X), triangle.Third.X),
            Math.Max(Math.Max(triangle.First.Y, triangle.Second.Y), triangle.Third.Y),
            Math.Max(Math.Max(triangle.First.Z, triangle.Second.Z), triangle.Third.Z)
        );
        return new BoundingBox2(in min, in max);
    }

    /// <summary>
    /// Uses only the first three points, so the array needs at least three. The indices array is
    /// kept as passed, so Indices returns that same array. The normal is stored as given, not
    /// computed, and Weight starts at -1 until a caller sets it.
    /// </summary>
    public IndexedFace(Point3D[] points, int[] indices, in Vector3D normal) : base(in points[0], in points[1], in points[2])
    {
        this.b = indices;
        this.Weight = -1d;
        this.d = normal;
        this.c = ComputeCenter();
    }
}
