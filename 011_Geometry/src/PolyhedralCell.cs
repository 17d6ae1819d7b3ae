/*
 * Builds a convex cell from points and index faces, and splits it into triangles. TryBuild finds
 * convex cycles and sorts them into planar and curved ones. It then groups them into regions, fits
 * one halfspace per region and records which regions each point belongs to. Triangulate tries up
 * to 200 seed sequences, builds a mesh for each seed with raw and with normalized planes, and
 * keeps the one with the lowest cost.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SpinFire.LinearAlgebra.Primitives;

internal partial class PolyhedralCell : CircularArcSet
{
    /// <summary>
    /// Relative factor; TryBuild scales it by the point spread to get the per-instance tolerance.
    /// </summary>
    private const double ErrorTolerance = 0.0001;

    private readonly double tolerance;
    private readonly Point3D[] vertices;
    private readonly PlaneEquation[] halfspaces;

    public Point3D[] Vertices => vertices;
    public PlaneEquation[] Halfspaces => halfspaces;

    public static bool TryBuild<T>(List<Point3D> points, List<List<T>> List_face, out PolyhedralCell mesh)
    {
        // Scales by the square root of the largest Norm2 between each point and the next, wrapping
        // last to first: a maximum Norm2 of 4 gives 0.0002.
        double tolerance = ErrorTolerance * Math.Sqrt(points.Zip(points.Skip(1).Concat(points.Take(1)), (p, q) => (p - q).Norm2()).Max());

        Func<int, Point3D> getPointAtIndex = index => points[index];

        bool IsValidCycle(List<int> cycle) => cycle.Count > 1 && Convexity.IsConvex(cycle.Select(getPointAtIndex).ToArray(), tolerance);

        var faceSim = List_face.SelectMany(_ => _).Distinct().ToList();

        // Only cycles with more than one index whose points pass the convexity test are kept.
        List<int>[] cycles = faceSim.SelectMany(item => CyclesOf(List_face, item)).Where(IsValidCycle).ToArray();

        // Succeeds only when the valid cycles together cover as many distinct indices as there are
        // faces; otherwise the out value is null.
        if (cycles.SelectMany(_ => _).Distinct().Count() == List_face.Count)
        {
            var regions = new List<HashSet<List<int>>>();

            // A region is the seed cycles plus every other cycle whose points, joined with the
            // seeds' points, stay convex. Sets and Contains compare lists by reference, so the
            // shared cycle instances must be reused.
            void AddRegion(List<int>[] seedCycles) =>
                regions.Add(new HashSet<List<int>>(seedCycles.Concat(cycles.Where(other =>
                    !seedCycles.Contains(other) &&
                    Convexity.IsConvex(seedCycles.SelectMany(_ => _).Concat(other).Select(getPointAtIndex).ToArray(), tolerance)))));

            var flats = new HashSet<List<int>>();
            var curves = new HashSet<List<int>>();

            foreach (var indices in cycles)
            {
                (Planarity.IsPlanar(indices.Select(getPointAtIndex).ToArray(), tolerance) ? flats : curves).Add(indices);
            }

            foreach (var indices in curves)
            {
                // Curves already absorbed by an earlier region seed no new one, so the result
                // depends on iteration order.
                if (!regions.Any(region => region.Contains(indices)))
                {
                    AddRegion(new[] { indices });
                }
            }

            // A flat paired with itself is planar and skipped. Each unordered pair is added once,
            // because the second visit finds both flats in one region.
            foreach (var flat1 in flats)
            {
                foreach (var flat2 in flats)
                {
                    if (!regions.Any(region => region.Contains(flat1) && region.Contains(flat2)))
                    {
                        var indices = flat1.Concat(flat2);
                        Point3D[] corners = indices.Select(getPointAtIndex).ToArray();
                        if (!Planarity.IsPlanar(corners, tolerance) && Convexity.IsConvex(corners, tolerance))
                        {
                            AddRegion(new[] { flat1, flat2 });
                        }
                    }
                }
            }

            // Planes are produced in region order, so planes[i] belongs to region i.
            var planes = regions.Select(region =>
            {
                Convexity.FitHalfspace(region.SelectMany(_ => _).Select(getPointAtIndex).ToArray(), out PlaneEquation halfspace, 1e-05);
                return halfspace;
            }).ToArray();

            var memberships = new HashSet<int>[points.Count];
            for (int i = 0; i < memberships.Length; i++)
            {
                memberships[i] = new HashSet<int>();
            }

            for (int regionIndex = 0; regionIndex < regions.Count; regionIndex++)
            {
                foreach (var cycle in regions[regionIndex])
                {
                    // A closing repeat is dropped: with 5 points, [1,2,3,1] has (1+1)%5 = 2, not
                    // 1, so only 1, 2, 3 are used. [1,2,3,0] gives (0+1)%5 = 1 and is kept whole.
                    IEnumerable<int> cycleIndices = cycle[0] == (cycle[cycle.Count - 1] + 1) % points.Count
                        ? cycle
                        : cycle.Take(cycle.Count - 1);

                    foreach (int index in cycleIndices)
                    {
                        memberships[index].Add(regionIndex);
                    }
                }
            }

            mesh = new PolyhedralCell(points, planes, tolerance, memberships.Select(_ => _.ToList()).ToList());

            return true;
        }
        else
        {
            mesh = null;
            return false;
        }
    }

    public ContactPoint Triangulate()
    {
        int N = this.Vertices.Length;

        if (N < 4)
        {
            // For N = 3, the range gives [-1,0,1,2]; the first slot then becomes the count, giving
            // [3,0,1,2].
            int[] triangle_index = Enumerable.Range(-1, N + 1).ToArray();

            triangle_index[0] = N;

            return new ContactPoint(Vertices, triangle_index);
        }
        else
        {
            var seeds = this.GetDistinctSequences(200).ToList();

            ContactPoint bestMesh = null;
            int minCost = int.MaxValue;

            foreach (var seed in seeds)
            {
                PlaneEquation[] polyhedrons = CreateChildPolyhedrons(Vertices, Halfspaces, seed, tolerance);
                var normalizedPolyhedrons = polyhedrons.Select(x => x.Normalize()).ToArray();

                foreach (var planesList in new[] { polyhedrons, normalizedPolyhedrons })
                {
                    var mesh = GetMesh(Vertices, planesList, seed, out int cost);
                    // A strict comparison keeps the earliest of equal-cost meshes; with no seeds
                    // the result stays null.
                    if (cost < minCost)
                    {
                        minCost = cost;
                        bestMesh = mesh;
                    }
                }
            }

            return bestMesh;
        }
    }

    private PolyhedralCell(IList<Point3D> points, IEnumerable<PlaneEquation> planes, double tolerance, List<List<int>> faces) : base(Enumerable.Range(0, points.Count).ToList(), faces)
    {
        this.vertices = points.ToArray();
        this.halfspaces = planes.ToArray();
        this.tolerance = tolerance;
    }
}
