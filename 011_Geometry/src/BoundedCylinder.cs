using MathNet.Numerics.LinearAlgebra;
using SpinFire.LinearAlgebra.Primitives;
using System.Runtime.CompilerServices;
using static System.Math;
using System;

internal sealed partial class BoundedCylinder : ShapeBase, IVectorSource<Vector3D>, IVectorSink<Vector3D>, IPointSource<Point3D>, IPointSink<Point3D>
{
    private int[] indices;
    private Point3D center;
    private Vector3D axis;
    private double radius;
    public int[] Indices
    {
        get
        {
            return this.indices;
        }
    }
    public Point3D Center
    {
        get
        {
            return this.center;
        }
    }
    public Vector3D Axis
    {
        get
        {
            return this.axis;
        }
    }
    public double Radius
    {
        get
        {
            return this.radius;
        }
        set
        {
            this.radius = value;
        }
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public BoundingBox ComputeBounds()
    {
        // The three corners are read through the TriangleVertices view of this shape.
        TriangleVertices<Point3D> vertices = this;
        // Per-axis minimum over the three corners, e.g. X values 2, -1 and 5 give -1.
        Point3D min = new Point3D(Min(Min(base.i_.X, vertices.b.X), vertices.c.X), Min(Min(base.i_.Y, vertices.b.Y), vertices.c.Y), Min(Min(base.i_.Z, vertices.b.Z), vertices.c.Z));
        // Per-axis maximum over the same corners, e.g. 2, -1 and 5 give 5, so the box spans [-1,
        // 5] on X.
        Point3D max = new Point3D(Max(Max(base.i_.X, vertices.b.X), vertices.c.X), Max(Max(base.i_.Y, vertices.b.Y), vertices.c.Y), Max(Max(base.i_.Z, vertices.b.Z), vertices.c.Z));
        // Recomputed on every call rather than cached, because Radius can be changed after
        // construction.
        return new BoundingBox(in min, in max);
    }
}
