/*
 * Adapts the spatial index to triangle facets. It builds the index from each facet's three corner
 * points, casts rays through it to get hits nearest first, and lists facets nearest first to a
 * given point.
 */
using System.Collections.Generic;
using System.Linq;
using SpinFire.LinearAlgebra.Primitives;

static class SpatialIndexExtensions {
    /// <summary>
    /// The tree splits each node in two, using the box around the facet's three points.
    /// </summary>
    public static SpatialIndex<Facet> TrianglesToOctree(this IEnumerable<Facet> that, int maximumDepth = -1, int itemsPerNodeLimit = 15) {
        return new SpatialIndex<Facet>(that, x => {
            BoundingBox2 bounds;
            BoundsExtensions.TryGetBounds3D(new[] { x.First, x.Second, x.Third }, out bounds);
            return bounds;
        }, maximumDepth, itemsPerNodeLimit);
    }

    /// <summary>
    /// Boxes the ray misses are pruned, and facets the ray misses return null and are dropped. Hits
    /// come out sorted by hit distance.
    /// </summary>
    public static IEnumerable<RayHit> GetIntersections(this SpatialIndex<Facet> that, Point3D rayOrigin, Vector3D rayDirection) {

        return that.QueryHitsByDistance<RayHit>(
            (x) => x.IntersectsRay(in rayOrigin, in rayDirection),
            (x) => {
                Facet.ShapeHit hit;
                bool rayHitResult = x.IntersectRay(in rayOrigin, in rayDirection, out hit);
                if (!rayHitResult)
                    return null;

                return new ScoredItem<RayHit>(hit.Distance, new RayHit(x, hit.Point, hit.Distance));
            }
        ).Select(x => x.Item);
    }

    /// <summary>
    /// Every facet in a visited box is scored, because the calculation never returns null. Results
    /// stream by the distance PointQuadDistance reports, and each RayHit keeps the closest point
    /// found.
    /// </summary>
    public static IEnumerable<RayHit> CalculateDifferentials(this SpatialIndex<Facet> that, Point3D point3D) {

        return that.QueryNearest<RayHit>(
            x => x.DistanceTo(in point3D),
            (x) => {
                Point3D closestPoint;
                double differential = PointQuadDistance.Distance(point3D, x.First, x.Second, x.Third, out closestPoint);

                return new ScoredItem<RayHit>(differential, new RayHit(x, closestPoint, differential));
            }
        ).Select(x => x.Item);
    }

    /// <summary>
    /// One facet result, holding the facet, the point found on it and the distance that orders it.
    /// </summary>
    public readonly struct RayHit {
        public readonly Facet Shape;
        public readonly Point3D Point;
        public readonly double Distance;

        public RayHit(Facet shape, in Point3D point, double distance) {
            Shape = shape;
            Point = point;
            Distance = distance;
        }
    }
}
