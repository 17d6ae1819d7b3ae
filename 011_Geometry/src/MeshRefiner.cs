/*
 * Refines a triangle mesh held in a QueryResult. RefineMesh may smooth it through RelaxMesh, cuts
 * faces by repeated longest-edge bisection, then runs ExpandConvexHull against the spatial index
 * and widens the caller's offset range. A bisection appends the midpoint to Points, rewrites the
 * split face in place and appends the other half, so face indices below a count taken before a
 * pass stay valid during that pass. GetNeighbourFaces and HasDistinctNeighbour decide which faces
 * SplitLargeFaces cuts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using SpinFire.Core.Linq;
using SpinFire.LinearAlgebra.Primitives;

/// <summary>
/// Provides methods for refining triangle meshes.
/// </summary>
internal static partial class MeshRefiner
{
    private const double HalfStep = 0.5;
    private const double AngleEpsilon = 1e-09;

    /// <summary>
    /// Collects for each face the faces that share a vertex with it.
    /// </summary>
    public static HashSet<IndexedFace>[] GetNeighbourFaces(QueryResult tr)
    {
        int pointCount = tr.Points.Count;
        List<IndexedFace>[] todoListPerPoint = new List<IndexedFace>[pointCount];

        for (int i = 0; i < pointCount; i++)
            todoListPerPoint[i] = new List<IndexedFace>();

        foreach (IndexedFace triangle in tr.Facets)
        {
            foreach (int ptIndex in triangle.Indices)
                todoListPerPoint[ptIndex].Add(triangle);
        }

        int triangleCount = tr.Facets.Count;
        // Slot i ends up holding every other face that shares at least one vertex with face i, in
        // the same order as Facets.
        HashSet<IndexedFace>[] neighbor = new HashSet<IndexedFace>[triangleCount];

        for (int triInd = 0; triInd < triangleCount; ++triInd)
        {
            neighbor[triInd] = new HashSet<IndexedFace>();
            foreach (int ptIndex in tr.Facets[triInd].Indices)
            {
                foreach (IndexedFace triangle in todoListPerPoint[ptIndex])
                    neighbor[triInd].Add(triangle);
            }
        }

        // Each face reaches its own set through its own corners, so it is removed only after all
        // sets are built.
        for (int triInd = 0; triInd < triangleCount; ++triInd)
            neighbor[triInd].Remove(tr.Facets[triInd]);

        return neighbor;
    }

    /// <summary>
    /// Determines whether face <paramref name="tr"/> has a neighbour with a matching normal
    /// whose weight differs by more than the given tolerance.
    /// </summary>
    public static bool HasDistinctNeighbour(IndexedFace tr, IEnumerable<IndexedFace> neighbor,
        double cheapnessEpsilon)
    {
        // False for a null face without reading neighbor. Otherwise it is true at the first
        // neighbour that passes both the VectorMath.a test on the two normals with 0.999999 and a
        // weight gap above cheapnessEpsilon; weights 2.0 and 2.3 with epsilon 0.1 pass the gap
        // test, 2.0 and 2.05 do not.
        return (tr != null) && neighbor.Any(trInd =>
        {
            Vector3D normal = tr.Normal;
            Vector3D otherNormal = trInd.Normal;
            return VectorMath.a(in normal, in otherNormal, 0.999999) &&
                   (Math.Abs(tr.Weight - trInd.Weight) > cheapnessEpsilon);
        });
    }

    /// <summary>
    /// Splits the longest edge of the face at its midpoint, recursively, while that edge
    /// is longer than the given length.
    /// </summary>
    public static void SplitLongestEdge(ref QueryResult tr, int index, double maxEdgeLength)
    {
        IndexedFace face = tr.Facets[index];
        TriangleCorners corners = new TriangleCorners();
        corners.Corners = new[]
        {
            tr.Points[face.Indices[0]],
            tr.Points[face.Indices[1]],
            tr.Points[face.Indices[2]]
        };

        int longest = ArgMinMax.ArgMax<int, double>(Enumerable.Range(0, 3), corners.GetEdgeLength, out double edgeLength);

        if (edgeLength > maxEdgeLength)
        {
            // The split edge runs from corner longest to corner comp1; with longest = 2, comp1 = 0
            // and comp2 = 1. ptCount is read before the add, so it becomes the index of p.
            int comp2 = (longest + 2) % 3;
            int comp1 = (longest + 1) % 3;
            Point3D p = Point3D.Midpoint(ref corners.Corners[longest], ref corners.Corners[comp1]);
            int ptCount = tr.Points.Count;
            tr.Points.Add(p);

            Vector3D normal = face.Normal;
            // Both halves, (p, comp2, longest) here and (p, comp1, comp2) below, keep the cyclic
            // order of the original corners and its normal. The first reuses slot index and the
            // second goes to addedIndex.
            tr.Facets[index] = new IndexedFace(
                new[] { p, corners.Corners[comp2], corners.Corners[longest] },
                new[] { ptCount, face.Indices[comp2], face.Indices[longest] },
                in normal);

            int addedIndex = tr.Facets.Count;
            normal = face.Normal;
            tr.Facets.Add(new IndexedFace(
                new[] { p, corners.Corners[comp1], corners.Corners[comp2] },
                new[] { ptCount, face.Indices[comp1], face.Indices[comp2] },
                in normal));

            // Recursion stops only once no edge in either half exceeds maxEdgeLength; the face
            // across the split edge is left as it was.
            SplitLongestEdge(ref tr, index, maxEdgeLength);
            SplitLongestEdge(ref tr, addedIndex, maxEdgeLength);
        }
    }

    /// <summary>
    /// Splits every face whose longest edge is longer than the given length.
    /// </summary>
    public static void SplitAllLongEdges(ref QueryResult tr, double maxEdgeLength)
    {
        // count is fixed before the loop, so appended halves are not revisited here;
        // SplitLongestEdge has already recursed into them.
        for (int count = tr.Facets.Count, i = 0; i < count; i++)
        {
            SplitLongestEdge(ref tr, i, maxEdgeLength);
        }
    }

    /// <summary>
    /// Smooths the given mesh when it is convex.
    /// </summary>
    public static QueryResult RelaxMesh(this QueryResult tr, int subdLevel)
    {
        // Smoothing needs a positive level and points that Convexity.b accepts with 1e-05;
        // otherwise the same QueryResult comes back unchanged.
        if (subdLevel > 0 && Convexity.b(tr.Points, 1e-05))
        {
            // The step shrinks with the level: 0.25 for level 1 and 0.125 for level 3.
            var subdivision = new SmoothingSolver(tr.Points, tr.Indices, HalfStep / (subdLevel + 1), 80d, 5, true,
                SmoothingSolver.SmoothingMode.b, SmoothingSolver.WeightMode.a, SmoothingSolver.BoundaryMode.b);

            subdivision.q(true);
            return CreateMesh(subdivision.r, subdivision.ae_, tr.Capacity2);
        }

        return tr;
    }

    /// <summary>
    /// Splits faces that have a distinct neighbour down to the average face size of the given level.
    /// </summary>
    public static void SplitLargeFaces(ref QueryResult tr, int subdNumber, double cheapnessEpsilon)
    {
        // The target length is the mean GetSize of the face bounds, halved subdNumber times; a
        // mean of 8 with subdNumber 2 gives 2.
        double avgDist = tr.Facets.Select(AreaSelectors.Instance.GetBounds).Select(AreaSelectors.Instance.GetSize).Average() /
                         Math.Pow(2d, subdNumber);
        // Neighbour sets are taken from the unsplit mesh, and only the original count of faces is
        // tested, so halves from earlier splits are not reconsidered.
        HashSet<IndexedFace>[] neighbors = GetNeighbourFaces(tr);

        for (int count = tr.Facets.Count, i = 0; i < count; i++)
        {
            if (HasDistinctNeighbour(tr.Facets[i], neighbors[i], cheapnessEpsilon))
                SplitLongestEdge(ref tr, i, avgDist);
        }
    }

    /// <summary>
    /// Creates a mesh from points and length-prefixed triangle indices.
    /// </summary>
    public static QueryResult CreateMesh(Point3D[] points, int[] indices, int capacity)
    {
        // Each record is four ints: a length that is not read, then three point indices. Integer
        // division drops a trailing partial record, so { 3, 0, 1, 2, 3, 2, 1, 3 } yields faces (0,
        // 1, 2) and (2, 1, 3).
        int faceCount = indices.Length / 4;
        IndexedFace[] faces = new IndexedFace[faceCount];

        for (int i = 0; i < faceCount; i++)
        {
            int offset = 4 * i;
            int p0 = indices[offset + 1];
            int p1 = indices[offset + 2];
            int p2 = indices[offset + 3];
            Vector3D normal = Facet.d(in points[p0], in points[p1], in points[p2]);
            faces[i] = new IndexedFace(new[] { points[p0], points[p1], points[p2] }, new[] { p0, p1, p2 }, in normal);
        }

        return new QueryResult(capacity, indices, points.ToList(), faces.ToList());
    }

    /// <summary>
    /// Refines the given mesh and measures its offsets against the spatial index.
    /// </summary>
    public static QueryResult RefineMesh(QueryResult reducedTr, SpatialIndex<Facet> index, double maxEdgeLength,
        int subdNumber, double tolerance, ref double minExpand, ref double maxExpand,
        CancellationToken cancellationToken = default)
    {
        // An empty mesh comes back as is and leaves minExpand and maxExpand untouched.
        if (reducedTr.Facets.Count == 0)
            return reducedTr;

        double minOffset, maxOffset;
        if (subdNumber > 0)
        {
            reducedTr = RelaxMesh(reducedTr, subdNumber);
            SplitAllLongEdges(ref reducedTr, maxEdgeLength);
            // The offsets from this pass are overwritten by the final pass and never reach the
            // caller.
            ExpandConvexHull(reducedTr.Facets, index, tolerance, out minOffset, out maxOffset, cancellationToken);
            if (!cancellationToken.IsCancellationRequested)
                SplitLargeFaces(ref reducedTr, subdNumber, tolerance);
        }

        // On cancellation the partly refined mesh is returned and the caller's range keeps its old
        // bounds.
        if (!cancellationToken.IsCancellationRequested)
        {
            ExpandConvexHull(reducedTr.Facets, index, tolerance, out minOffset, out maxOffset, cancellationToken);
            // The range only widens: a minOffset of -0.2 against a minExpand of -0.1 gives -0.2.
            minExpand = Math.Min(minExpand, minOffset);
            maxExpand = Math.Max(maxExpand, maxOffset);
        }

        return reducedTr;
    }

    private sealed partial class AreaSelectors
    {
        public static readonly AreaSelectors Instance = new AreaSelectors();

        internal BoundingBox2 GetBounds(IndexedFace face)
        {
            return face.ComputeBounds();
        }
    }

    private sealed partial class TriangleCorners
    {
        /// <summary>
        /// Corner points in the face's index order; edge lengths and the midpoint are read from
        /// them.
        /// </summary>
        public Point3D[] Corners;
    }
}
