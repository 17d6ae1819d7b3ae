/*
 * A Facet that computes its normal on construction and stores the 3D bounds of its corners from
 * TryGetBounds3D.
 */
using SpinFire.LinearAlgebra.Primitives;

internal sealed class PlanarFace : Facet {
    private readonly Vector3D d;
    private readonly BoundingBox2 f;

    public Vector3D Normal => this.d;
    public BoundingBox2 Bounds => this.f;

    #region Constructor

    public PlanarFace(in Point3D first, in Point3D second, in Point3D third) : base(in first, in second, in third)
    {
        this.d = ComputeNormal();

        BoundsExtensions.TryGetBounds3D(Enumerate(), out var bb);
        this.f = bb;
    }

    #endregion Constructor
}
