/*
 * Describes a triangle's plane in normal-offset form, computed once in the constructor from the
 * base facet's normal and center.
 */
using MathNet.Numerics.LinearAlgebra;
using SpinFire.LinearAlgebra.Primitives;
using static System.Math;
using System;

internal sealed partial class TriangleFacet : Facet, IVectorSource<Vector3D>, IVectorSink<Vector3D>, IPointSource<Point3D>, IPointSink<Point3D>
{
    private readonly Vector3D direction;
    private readonly Point3D position;
    private readonly double offset;
    public Vector3D Direction
    {
        get
        {
            return this.direction;
        }
    }
    public Point3D Position
    {
        get
        {
            return this.position;
        }
    }
    public double Offset
    {
        get
        {
            return this.offset;
        }
    }
    public TriangleFacet(in Point3D first, in Point3D second, in Point3D third) : base(in first, in second, in third)
    {
        this.direction = ComputeNormal();
        this.position = ComputeCenter();
        // Needs position from the step above; negating the dot product makes direction·p + offset
        // zero at the center, e.g. normal (0,0,1) and center (1,2,3) give offset -3.
        this.offset = -this.direction.Dot((Vector3D)this.position);
    }
}
