/*
 * Finds the open boundary of a triangle mesh and chains it into closed point loops, and picks out
 * the facets that have an edge near a query point. The constructor fixes the snapping tolerance
 * eps first, then indexes the facets and their corners spatially; every later query depends on
 * both. Boundary edges come from counting how often each vertex pair is used by triangles.
 * BuildContours links them as vertex ids in a graph. GetContours instead joins point segments
 * whose ends meet within eps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SpinFire.LinearAlgebra.Primitives;

internal partial class ContourExtractor : ContactPoint
{
	const double relativeTolerance = 1e-5;
	const double lengthFactor = 0.01;

	readonly double eps;
	readonly double epsSq;
	readonly SpatialIndex<Facet> sortedTriangles;
	readonly SpatialIndex<FaceCorner> sortedCorners;

	/// <summary>
	/// Reads idsTriangles as records, each a count followed by that many ids, and keeps the first
	/// three ids of each record; [3,a,b,c,3,d,e,f] gives two triangles.
	/// </summary>
	List<Triangle<int>> getTriangles()
	{
		var result = new List<Triangle<int>>();
		var idsTriangles = this.idsTriangles;
		for(var iTri = 0; iTri < idsTriangles.Length; iTri += idsTriangles[iTri] + 1)
		{
			var iStart = idsTriangles[iTri + 1];
			var iStep = idsTriangles[iTri + 2];
			var iEnd = idsTriangles[iTri + 3];
			result.Add(new Triangle<int>(iStart, iStep, iEnd));
		}
		return result;
	}

	/// <summary>
	/// For each segment, lists the other segments whose start lies within eps of its end. TakeWhile
	/// stops at the first result beyond eps, so it relies on QueryNearest yielding the nearest
	/// results first.
	/// </summary>
	List<int>[] getSuccessors(List<Segment<Point3D>> segments)
	{
		var starts = new SpatialIndex<int>(Enumerable.Range(0, segments.Count), i =>
		{
			var start = segments[i].Start;
			return new BoundingBox2(in start, in start);
		}, -1, 15);
		var result = new List<int>[segments.Count];
		for(var i = 0; i < segments.Count; ++i)
		{
			var index = i;
			var end = segments[i].End;
			result[i] = starts.QueryNearest<int>(box => box.DistanceTo(in end), j => scoreSegmentStart(segments, end, j))
				.TakeWhile(x => x.Distance <= eps)
				.Select(x => x.Item)
				.Where(x => x != index)
				.ToList();
		}
		return result;
	}

	/// <summary>
	/// Depth-first walk in which visited is never reset, so each segment is entered once across all
	/// starts. When current leads back to a segment on path, the loop runs backwards: path [0,1,2],
	/// current 3, successor 1 gives [3,2,1]. Only the match nearest the path end is taken, and the
	/// walk stops there.
	/// </summary>
	List<List<int>> findLoops(int current, List<int> path, bool[] visited, List<int>[] successors)
	{
		if(visited[current])
		{
			return new List<List<int>>();
		}
		visited[current] = true;
		for(var i = path.Count - 1; i >= 0; --i)
		{
			if(successors[current].Contains(path[i]))
			{
				var length = path.Count - i;
				var loop = new List<int>(length + 1);
				loop.Add(current);
				for(var j = 0; j < length; ++j)
				{
					loop.Add(path[path.Count - j - 1]);
				}
				return new List<List<int>> { loop };
			}
		}
		path.Add(current);
		var result = new List<List<int>>();
		foreach(var next in successors[current])
		{
			result.AddRange(findLoops(next, path, visited, successors));
		}
		path.RemoveAt(path.Count - 1);
		return result;
	}

	/// <summary>
	/// The same path and visited are shared by every start, and each loop index is turned into its
	/// segment's start point.
	/// </summary>
	List<List<Point3D>> buildLoops(List<Segment<Point3D>> segments)
	{
		var successors = getSuccessors(segments);
		var visited = Enumerable.Repeat(false, segments.Count).ToArray();
		var result = new List<List<Point3D>>();
		var path = new List<int>(0);
		for(var i = 0; i < segments.Count; ++i)
		{
			var loops = findLoops(i, path, visited, successors);
			result.AddRange(loops.Select(x => x.Select(j => segments[j].Start).ToList()));
		}
		return result;
	}

	/// <summary>
	/// counts[from][to] counts directed uses of an edge, and degenerate triangles are skipped. An
	/// edge whose uses in both directions add up to 1 belongs to a single triangle and is kept,
	/// with that triangle's winding. An edge used as a-&gt;b and b-&gt;a totals 2 and is dropped.
	/// </summary>
	List<Segment<int>> getBoundaryEdges()
	{
		var counts = new SortedList<int, int>[pnts.Length];
		for(var i = 0; i < counts.Length; ++i)
		{
			counts[i] = new SortedList<int, int>();
		}
		foreach(var tri in getTriangles())
		{
			if(tri[0] != tri[1] && tri[0] != tri[2] && tri[1] != tri[2])
			{
				for(var i = 0; i < 3; ++i)
				{
					var from = tri[i];
					var to = tri[(i + 1) % 3];
					var edges = counts[from];
					edges[to] = edges.TryGetValue(to, out var count) ? count + 1 : 1;
				}
			}
		}
		var result = new List<Segment<int>>();
		for(var from = 0; from < counts.Length; ++from)
		{
			foreach(var edge in counts[from])
			{
				var to = edge.Key;
				var total = edge.Value;
				if(counts[to].TryGetValue(from, out var reverse))
				{
					total += reverse;
				}
				if(total == 1)
				{
					result.Add(new Segment<int>(from, to));
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Fills three parallel lists: a facet, the index of its other corner near the origin, and its
	/// remaining corner. Corners arrive nearest first, so the method returns at the first one
	/// beyond eps. A facet is kept only if its next or previous corner is also within eps. It is
	/// recorded once.
	/// </summary>
	public void ClassifyCandidates(Metric metric, out List<Facet> facets, out List<int> nearCorners, out List<int> farCorners)
	{
		facets = new List<Facet>();
		nearCorners = new List<int>();
		farCorners = new List<int>();
		var candidates = sortedCorners.QueryNearest<FaceCorner>(box => box.DistanceTo(metric.Origin), x => scoreCorner(metric, x));
		var handled = new HashSet<Facet>();
		foreach(var candidate in candidates)
		{
			var facet = candidate.Item.Face;
			if(handled.Contains(facet))
			{
				continue;
			}
			var corner = candidate.Item.Corner;
			if(candidate.Distance * candidate.Distance > epsSq)
			{
				return;
			}
			var next = (corner + 1) % 3;
			var previous = (corner + 2) % 3;
			var p = facet[next];
			var dNext = metric.DistanceSquared(in p);
			p = facet[previous];
			var dPrevious = metric.DistanceSquared(in p);
			if(dNext <= epsSq)
			{
				handled.Add(facet);
				facets.Add(facet);
				nearCorners.Add(next);
				farCorners.Add(previous);
			}
			else if(dPrevious <= epsSq)
			{
				handled.Add(facet);
				facets.Add(facet);
				nearCorners.Add(previous);
				farCorners.Add(next);
			}
		}
	}

	public List<List<Point3D>> BuildContours()
	{
		var graph = new Graph();
		foreach(var edge in getBoundaryEdges())
		{
			graph.AddEdge(edge.Start, edge.End);
		}
		return graph.FindCycles().Select(toPoints).ToList();
	}

	public List<Segment<Point3D>> GetBoundaryEdgePoints()
	{
		var points = pnts;
		return getBoundaryEdges()
			.Select(x => new Segment<Point3D>(points[x.Start], points[x.End]))
			.ToList();
	}

	public List<List<Point3D>> GetContours()
	{
		return buildLoops(getBoundarySegments().ToList())
			.Where(isValidContour)
			.ToList();
	}

	/// <summary>
	/// eps must be set before the indexes are built. With no triangles it defaults to 1.0.
	/// Otherwise lengths at or below 1e-10 times the longest are ignored, and eps = sqrt(0.01 *
	/// shortest); for a shortest length of 4 that gives 0.2. Min throws if no length is above that
	/// cutoff.
	/// </summary>
	public ContourExtractor(ContactPoint tessellation, double? eps) : base(tessellation)
	{

		if(!eps.HasValue)
		{
			if(tessellation.idsTriangles.Length == 0)
			{
				eps = 1.0;
			}
			else
			{
				var lengths = tessellation.GetFacets().Select(x => x.GetLength()).ToArray();
				var eps1 = relativeTolerance * relativeTolerance * lengths.Max();
				var lengthMin = lengths.Where(x => x > eps1).Min();
				eps = Math.Sqrt(lengthFactor * lengthMin);
			}
		}
		this.eps = eps.Value;
		epsSq = this.eps * this.eps;
		this.sortedTriangles = SpatialIndexExtensions.ToSpatialIndex(base.GetTriangleIndices().Select(createFacet), -1, 15);
		this.sortedCorners = sortedTriangles.Map<FaceCorner>(createCorners);
	}

	private List<Point3D> toPoints(List<int> ids)
	{
		return ids.Select(getPoint).ToList();
	}

	private Point3D getPoint(int id)
	{
		return pnts[id];
	}

	private Facet createFacet(int[] ids)
	{
		return new Facet(in pnts[ids[0]], in pnts[ids[1]], in pnts[ids[2]]);
	}

	/// <summary>
	/// Gives each facet a small index holding its three corners as point boxes, so corner queries
	/// can reach inside a facet.
	/// </summary>
	private static SpatialIndex<FaceCorner> createCorners(Facet facet)
	{
		return new SpatialIndex<FaceCorner>(Enumerable.Range(0, 3).Select(i =>
		{
			var corner = new FaceCorner(facet, i);
			var p = facet[i];
			return new IndexedItem<FaceCorner>(corner, new BoundingBox2(in p, in p));
		}).ToList(), -1, 15);
	}

	/// <summary>
	/// Pairs a facet with one of its corner positions, 0 to 2.
	/// </summary>
	private readonly struct FaceCorner
	{
		public readonly Facet Face;
		public readonly int Corner;

		public FaceCorner(Facet face, int corner)
		{
			Face = face;
			Corner = corner;
		}
	}
}
