/*
 * A triangle of Vertex objects that adds itself to each corner's triangle list on construction and
 * can be turned into a Facet of the corners' positions.
 */
using SpinFire.LinearAlgebra.Primitives;

internal class MeshTriangle : Triangle<Vertex> {
    public Facet ToSpatialTriangle()
    {
        Point3D first = First.Position;
        Point3D second = Second.Position;
        Point3D third = Third.Position;
        return new Facet(in first, in second, in third);
    }

    public MeshTriangle(Vertex first, Vertex second, Vertex third) : base(first, second, third)
    {
        first.AddTriangle(this);
        second.AddTriangle(this);
        third.AddTriangle(this);
    }
}
