using MathNet.Numerics.LinearAlgebra;
using SpinFire.LinearAlgebra.Primitives;
using System.Runtime.CompilerServices;
using static System.Math;
using System;

internal sealed partial class BoundedCylinder : Facet, IVectorSource<Vector3D>, IVectorSink<Vector3D>, IPointSource<Point3D>, IPointSink<Point3D>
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
        Triangle<Point3D> vertices = this;
        // Per-axis minimum over the three corners, e.g. X values 2, -1 and 5 give -1.
        Point3D min = new Point3D(Min(Min(vertices.First.X, vertices.Second.X), vertices.Third.X), Min(Min(vertices.First.Y, vertices.Second.Y), vertices.Third.Y), Min(Min(vertices.First.Z, vertices.Second.Z), vertices.Third.Z));
        // Per-axis maximum over the same corners, e.g. 2, -1 and 5 give 5, so the box spans [-1,
        // 5] on X.
        Point3D max = new Point3D(Max(Max(vertices.First.X, vertices.Second.X), vertices.Third.X), Max(Max(vertices.First.Y, vertices.Second.Y), vertices.Third.Y), Max(Max(vertices.First.Z, vertices.Second.Z), vertices.Third.Z));
        // Recomputed on every call rather than cached, because Radius can be changed after
        // construction.
        return new BoundingBox(in min, in max);
    }
}
