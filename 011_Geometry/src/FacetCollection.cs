using System.Threading;
using SpinFire.Geometry.Algorithms.Packing3D;
using SpinFire.LinearAlgebra.Primitives;

/// <summary>
/// A set of triangles compared pair by pair with another set.
/// </summary>
internal sealed class FacetCollection
{
    private readonly Facet[] facets;

    public FacetCollection(Facet[] facets)
    {
        this.facets = facets;
    }

    /// <summary>
    /// Looks for a pair of triangles, one from each set, closer than <paramref name="distance"/>;
    /// the closest one found replaces distance and the two points. True when one was found, false
    /// otherwise and on cancellation.
    /// </summary>
    public bool TryFindCloserPair(FacetCollection other, ref double distance, ref Point3D firstPoint, ref Point3D secondPoint, CancellationToken cancellationToken)
    {
        bool found = false;
        foreach (var a in facets)
        {
            if (cancellationToken.IsCancellationRequested)
                return false;
            foreach (var b in other.facets)
            {
                OverlapSolver.TriangleDistance(a, b, out double d, out Point3D p, out Point3D q);
                if (d < distance)
                {
                    distance = d;
                    firstPoint = p;
                    secondPoint = q;
                    found = true;
                }
            }
        }

        return found;
    }
}
