/*
 * Turns the triangles of two ContactPoint objects into facet collections, then asks
 * FacetCollection.TryFindCloserPair for the closest pair between them and returns its success
 * flag.
 */
using SpinFire.LinearAlgebra.Primitives;

internal static class FacetSetDistance
{
    public static bool TryClosestPoints(this ContactPoint first, ContactPoint second, out double distance, out Point3D firstPoint, out Point3D secondPoint, System.Threading.CancellationToken cancellationToken = default)
    {
        FacetCollection firstFacets = new FacetCollection(System.Linq.Enumerable.ToArray<Facet>(first.EnumerateTriangles()));
        FacetCollection secondFacets = new FacetCollection(System.Linq.Enumerable.ToArray<Facet>(second.EnumerateTriangles()));
        // The out values start at double.MaxValue and the origin, and the caller sees these
        // wherever TryFindCloserPair leaves them unchanged.
        distance = double.MaxValue;
        firstPoint = Point3D.Origin;
        secondPoint = Point3D.Origin;
        return firstFacets.TryFindCloserPair(secondFacets, ref distance, ref firstPoint, ref secondPoint, cancellationToken);
    }
}
