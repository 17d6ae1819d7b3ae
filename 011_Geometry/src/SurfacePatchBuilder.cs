/*
 * Groups mesh vertices into patches and walks from a probe through neighbouring patches.
 * BuildWithProgress replaces the mesh with its reduced form, builds vertex adjacency, selects and
 * filters patches, then records for each vertex the patches whose Loops yield it through
 * SequenceUtil.a. A PatchOrder over that graph supplies getNeighborIndices; it ranks a patch's
 * neighbours by shared vertex contacts on first request and caches the list. FindPath picks the
 * patch nearest the probe through NearestQuery. It then steps repeatedly to the first ranked
 * neighbour that PathWalk accepts, until none remains.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using SpinFire.Core.Linq;
using SpinFire.LinearAlgebra.Primitives;

/// <summary>
/// Builds surface patches of a mesh and traces paths across neighbouring patches.
/// </summary>
internal partial class SurfacePatchBuilder
{
    public const double RelativeTolerance = 0.05;
    public const double WideAngle = 2.443460952792061;
    private const double maxNarrowConeAngle = 0.15707963267948966;
    private const double maxNarrowConeAngleCos = 2.827433388230814;
    private const double maxNarrowConeAngleTg = 0.01;
    private const double maxNarrowConeAngleTgOver2 = 0.031415926535897934;

    private static readonly double maxNarrowConeAngleCx = Math.Cos(maxNarrowConeAngleTgOver2);
    private static readonly double nearRightAngleSin = Math.Sin(1.5393804002589986);

    /// <summary>
    /// Maps a patch index to its ranked neighbour patch indices. It is null in an empty builder,
    /// whose FindPath returns before calling it.
    /// </summary>
    private readonly Func<int, List<int>> getNeighborIndices;

    private SurfacePatchBuilder(List<FaceCluster> treeTopology,
        Func<int, List<int>> getNeighborIndices)
    {
        this.treeTopology = treeTopology;
        this.getNeighborIndices = getNeighborIndices;
    }

    /// <summary>
    /// Generates an empty builder.
    /// </summary>
    public static SurfacePatchBuilder CreateEmpty()
    {
        return new SurfacePatchBuilder(new List<FaceCluster>(0), null);
    }

    /// <summary>
    /// Builds the surface patches for the given mesh.
    /// </summary>
    public static SurfacePatchBuilder Build(ContactPoint mesh)
    {
        return BuildWithProgress(mesh, CancellationToken.None, null);
    }

    /// <summary>
    /// Builds the surface patches for the given mesh.
    /// </summary>
    public static SurfacePatchBuilder BuildWithProgress(ContactPoint mesh, CancellationToken cancellationToken, Action<double> progressCallback = null)
    {
        PatchGraph graph = new PatchGraph();
        // Progress is reported at the fixed values 0.01, 0.4, 0.5, 0.8, 0.9 and 1.0. Cancellation
        // at any check returns null rather than an empty builder, so callers must test for null.
        progressCallback?.Invoke(0.01);

        // Reduce the mesh.
        mesh = TriangleFlipper.b(PointIndexing.b(mesh, default(double?)), 0d, 0d);
        // From here on, mesh is the result of PointIndexing.b and TriangleFlipper.b, and every
        // vertex index below refers to it.
        if (cancellationToken.IsCancellationRequested)
        {
            return null;
        }
        progressCallback?.Invoke(0.4);

        // Construct point usage data for bounding volumes.
        graph.Neighbours = mesh.BuildAdjacency<HashSet<int>>();
        if (cancellationToken.IsCancellationRequested)
        {
            return null;
        }
        progressCallback?.Invoke(0.5);

        // Select bounding volumes.
        graph.Patches = SelectBoundingVolumes(mesh.Vertices, graph.Neighbours);
        if (cancellationToken.IsCancellationRequested)
        {
            return null;
        }
        // Having no patches, before or after neighbour selection, gives an empty builder instead
        // of null.
        if (graph.Patches.Count == 0)
        {
            return CreateEmpty();
        }
        progressCallback?.Invoke(0.8);

        // Select neighbors.
        graph.Patches = SelectNeighboringBoundingVolumes(graph.Patches);
        if (cancellationToken.IsCancellationRequested)
        {
            return null;
        }
        if (graph.Patches.Count == 0)
        {
            return CreateEmpty();
        }
        progressCallback?.Invoke(0.9);

        // One slot per vertex. A slot stays null until some patch lists that vertex, and the ??
        // assignment below creates the set on first use.
        graph.FaceAdjacency = new HashSet<int>[mesh.Vertices.Length];

        // Map vertices to bounding volumes.
        for (int index = 0; index < graph.Patches.Count; ++index)
        {
            if (cancellationToken.IsCancellationRequested)
            {
                return null;
            }
            // A vertex listed by several patches collects all their indices, so vertex 12 in
            // patches 0 and 3 gets { 0, 3 }.
            foreach (int pointInd in SequenceUtil.a<int>(graph.Patches[index].Loops))
            {
                (graph.FaceAdjacency[pointInd] ?? (graph.FaceAdjacency[pointInd] = new HashSet<int>())).Add(index);
            }
        }

        progressCallback?.Invoke(1.0);

        // Create the builder with lazily ordered neighbours.
        PatchOrder order = new PatchOrder { Graph = graph };
        // The cache starts with one null slot per patch, and GetOrderedNeighbours fills a slot on
        // first request.
        order.OrderCache = new List<int>[order.Graph.Patches.Count];
        return new SurfacePatchBuilder(graph.Patches, order.GetOrderedNeighbours);
    }

    /// <summary>
    /// Selects the bounding volume nearest to the probe.
    /// </summary>
    private bool SelectStartingBoundingVolume(CircularGeometry origTriangleOffsetEndingPos, out int startingBvIndex)
    {
        NearestQuery query = new NearestQuery();
        query.Owner = this;
        query.Query = origTriangleOffsetEndingPos;
        // The search radius is RelativeTolerance times Query.f, then squared: f = 20 gives a
        // radius of 1 and a SquaredRadius of 1.
        double maxClipRad = RelativeTolerance * query.Query.f;
        query.SquaredRadius = maxClipRad * maxClipRad;

        startingBvIndex = ArgMinMax.ArgMin<int, double>(Enumerable.Range(0, treeTopology.Count), query.GetSquaredDistance,
            out double bestClosenessSq);
        // An infinite best value means no patch qualified, so the index is reset to -1.
        if (double.IsInfinity(bestClosenessSq))
        {
            startingBvIndex = -1;
            return false;
        }

        return true;
    }

    /// <summary>
    /// Walks from the starting bounding volume through its ordered neighbours.
    /// </summary>
    private List<FaceCluster> RetrieveBvhPathTrackingResults(int indexInCurrentPath, HashSet<FaceCluster> visitedNodes,
        Vector3D? omitDirection = null)
    {
        PathWalk walk = new PathWalk();
        walk.Tracer = this;
        walk.VisitedNodes = visitedNodes;
        walk.Direction = omitDirection;
        walk.Visited = new HashSet<int> { indexInCurrentPath };
        List<FaceCluster> path = new List<FaceCluster> { treeTopology[indexInCurrentPath] };
        walk.PreviousVertex = null;
        walk.CurrentVertex = indexInCurrentPath;
        // IsStart is true only when a direction is given, and it drops to false after the first
        // step.
        walk.IsStart = walk.Direction.HasValue;

        // Continue path tracking...
        while (true)
        {
            // Neighbours are tried in ranked order. Casting to int? lets FirstOrDefault return
            // null when CanVisit rejects them all; otherwise that result could not be told apart
            // from patch 0.
            int? next = getNeighborIndices(walk.CurrentVertex).Select(i => (int?)i).FirstOrDefault(walk.CanVisit);
            if (!next.HasValue)
            {
                break;
            }

            walk.IsStart = false;
            path.Add(treeTopology[next.Value]);
            walk.PreviousVertex = walk.CurrentVertex;
            walk.CurrentVertex = next.Value;
            // Each step moves current to previous before advancing, and adds the new patch to
            // Visited.
            walk.Visited.Add(walk.CurrentVertex);
        }

        return path;
    }

    /// <summary>
    /// Finds the path of bounding volumes starting near the given probe.
    /// </summary>
    public List<FaceCluster> FindPath(CircularGeometry origTriangle, Vector3D? omitDirection = null)
    {
        // An empty builder, or a probe with no patch near it, yields an empty list rather than
        // null.
        if (treeTopology.Count == 0) return new List<FaceCluster>();

        int idx0;
        if (!SelectStartingBoundingVolume(origTriangle, out idx0))
            return new List<FaceCluster>();

        // Each call starts with a fresh set of visited patches.
        return RetrieveBvhPathTrackingResults(idx0, new HashSet<FaceCluster>(), omitDirection);
    }

    private readonly struct AdjacencyBuffer
    {
        private readonly HashSet<int>[] sets;

        public AdjacencyBuffer(int size)
        {
            sets = new HashSet<int>[size];
        }
    }

    private readonly struct AdjacencyMap
    {
        private readonly Dictionary<int, HashSet<int>> map;

        public AdjacencyMap(int capacity)
        {
            map = new Dictionary<int, HashSet<int>>(capacity);
        }
    }

    private sealed partial class PatchGraph
    {
        public HashSet<int>[] Neighbours;
        public HashSet<int>[] FaceAdjacency;

        internal IEnumerable<int> GetNeighbours(int vertex)
        {
            return Neighbours[vertex];
        }
    }

    private sealed class PatchOrder
    {
        public List<int>[] OrderCache;
        public PatchGraph Graph;

        internal List<int> GetOrderedNeighbours(int index)
        {
            SharedCounter counter = new SharedCounter();
            counter.Owner = this;
            // A cached list is returned as is, so every caller shares it and must not change it.
            if (OrderCache[index] != null)
            {
                return OrderCache[index];
            }

            counter.Patch = Graph.Patches[index];
            HashSet<int> vertices = new HashSet<int>(SequenceUtil.a<int>(counter.Patch.Loops));
            // These are the vertices adjacent to the patch's own vertices, and the patch's
            // vertices can be among them.
            HashSet<int> neighbourVertices = new HashSet<int>(vertices.SelectMany(vertex => Graph.GetNeighbours(vertex)));
            counter.SharedCounts = new Dictionary<int, int>();

            // Each neighbour vertex adds one to the count of every other patch listing it, so a
            // patch touching more of those vertices ranks higher.
            foreach (int vertex in neighbourVertices)
            {
                if (Graph.FaceAdjacency[vertex] == null)
                    continue;

                foreach (int patch in Graph.FaceAdjacency[vertex])
                {
                    if (patch == index)
                        continue;

                    if (counter.SharedCounts.ContainsKey(patch))
                        counter.SharedCounts[patch]++;
                    else
                        counter.SharedCounts[patch] = 1;
                }
            }

            // Patches passing IsShared are sorted by count, highest first, so counts { 3: 4, 5: 2
            // } give [3, 5] if both pass. Ties keep the order in which the keys are enumerated.
            return OrderCache[index] = counter.SharedCounts.Keys.Where(counter.IsShared)
                .OrderByDescending(counter.GetSharedCount).ToList();
        }
    }

    private sealed partial class SharedCounter
    {
        /// <summary>
        /// Contact count for each neighbouring patch of the patch being ranked.
        /// </summary>
        public Dictionary<int, int> SharedCounts;
        public PatchOrder Owner;

        internal int GetSharedCount(int patch)
        {
            return SharedCounts[patch];
        }
    }

    private sealed partial class NearestQuery
    {
        public SurfacePatchBuilder Owner;
        public CircularGeometry Query;
        public double SquaredRadius;
    }

    private sealed partial class PathWalk
    {
        public SurfacePatchBuilder Tracer;
        public HashSet<int> Visited;
        public int? PreviousVertex;
        public int CurrentVertex;
        public bool IsStart;
        public Vector3D? Direction;
    }
}
