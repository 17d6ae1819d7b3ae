/*
 * A Facet over three corners that computes its normal, center and extent once in the constructor
 * and then serves them as read-only values.
 */
using SpinFire.LinearAlgebra.Primitives;

internal sealed class Facet2 : Facet, INormalHolder<Vector3D>, IPointHolder<Point3D> {
    private readonly Point3D c;
    private readonly Vector3D d;
    private readonly double g;

    public Point3D Center => this.c;
    public Vector3D Normal => this.d;
    public double Extent => this.g;

    #region Constructor

    public Facet2(in Point3D first, in Point3D second, in Point3D third) : base(in first, in second, in third)
    {
        this.d = ComputeNormal();
        this.c = ComputeCenter();
        this.g = ComputeExtent();
    }

    #endregion Constructor
}
