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
        // The cylinder runs along the axis through the center between the lowest and highest
        // projection of the three corners, e.g. projections 2, -1 and 5 give [-1, 5].
        Vector3D unit = this.axis.Normalize();
        double first = unit.Dot(vertices.First - this.center), second = unit.Dot(vertices.Second - this.center), third = unit.Dot(vertices.Third - this.center);
        double low = Min(Min(first, second), third);
        double high = Max(Max(first, second), third);
        Point3D bottom = this.center + unit * low, top = this.center + unit * high;
        // An end disc of the radius reaches radius * sqrt(1 - a²) from its center along a world
        // axis whose component in the unit axis is a, so the box grows by that around both ends.
        Vector3D reach = new Vector3D(this.radius * Sqrt(Max(0.0, 1.0 - unit.X * unit.X)), this.radius * Sqrt(Max(0.0, 1.0 - unit.Y * unit.Y)), this.radius * Sqrt(Max(0.0, 1.0 - unit.Z * unit.Z)));
        Point3D min = new Point3D(Min(bottom.X, top.X) - reach.X, Min(bottom.Y, top.Y) - reach.Y, Min(bottom.Z, top.Z) - reach.Z);
        Point3D max = new Point3D(Max(bottom.X, top.X) + reach.X, Max(bottom.Y, top.Y) + reach.Y, Max(bottom.Z, top.Z) + reach.Z);
        // Recomputed on every call rather than cached, because Radius can be changed after
        // construction.
        return new BoundingBox(min, max);
    }
}
