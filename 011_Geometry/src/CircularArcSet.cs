/*
 * Models a cycle of point ids and arcs over it, each arc a maximal run of consecutive positions
 * whose points all list one id in the adjacency table. GetDistinctSequences explores the orders of
 * peeling arcs off: Cut removes an arc's positions and reindexes the rest, and WithoutPoints keeps
 * cutting while exactly one valid arc spans the gap. Each branch that ends with no points yields
 * _voronoiNearest, which records for every point id the arc id that removed it.
 */
using System.Collections.Generic;
using System.Linq;

internal class CircularArcSet {
    /// <summary>
    /// Start and End are cycle positions, not point ids; Start above End wraps, so with 6 positions
    /// Arc(4,1) covers 4, 5, 0 and 1.
    /// </summary>
    public readonly struct Arc {
        public readonly int Start;
        public readonly int End;
        public readonly int Id;

        public Arc(int start, int end, int id)
        {
            Start = start;
            End = end;
            Id = id;
        }

        public bool Contains3(int id)
        {
            if (Start <= End) {
                return Start <= id && id <= End;
            }

            return Start <= id || id <= End;
        }

        /// <summary>
        /// Two plain arcs overlap as intervals, and two wrapped arcs always overlap since both hold
        /// the last and first positions. With one wrapped, they overlap when either Start is at or
        /// below the other End.
        /// </summary>
        public bool Overlaps(in Arc other)
        {
            var @this = Start <= End;
            var that = other.Start <= other.End;

            if (@this && that) {
                return other.Start <= End && Start <= other.End;
            }

            return @this == that
                   || other.Start <= End
                   || Start <= other.End;
        }
    }

    private const int MaxIterations = 200;

    /// <summary>
    /// Indexed by point id and sized to the adjacency table: -1 until a Cut removes the point, then
    /// that arc's id.
    /// </summary>
    private readonly List<int> _voronoiNearest;
    private List<Arc>? _segments;

    private readonly List<int> _points;
    private readonly List<Arc> _connections;

    public List<int> Points
        => _points;

    public List<Arc> Arcs
        => _connections;

    /// <summary>
    /// An arc is valid when one id ends an arc just before its Start and starts an arc just after
    /// its End, or when it spans the whole cycle. With 6 positions, Arc(2,3,7) beside Arc(4,1,9) is
    /// valid, since arc 9 ends at position 1 and starts at 4. Computed once; later edits to Points
    /// or Arcs are not seen.
    /// </summary>
    public List<Arc> ValidArcs {
        get {
            if (_segments == null) {
                var n = Points.Count;
                var startSets = new HashSet<int>[n];
                var endSets = new HashSet<int>[n];
                for (int i = 0; i < endSets.Length; ++i) {
                    startSets[i] = new HashSet<int>();
                    endSets[i] = new HashSet<int>();
                }

                foreach (var connection in Arcs) {
                    endSets[connection.End].Add(connection.Id);
                    startSets[connection.Start].Add(connection.Id);
                }

                _segments = Arcs.Where(
                    segX => {
                        var nextId = (segX.End + 1) % n;
                        var startId = (segX.Start - 1 + n) % n;
                        return endSets[startId].Any(id => startSets[nextId].Contains(id)) || segX.Start == nextId;
                    }
                ).ToList();
            }

            return _segments;
        }
    }

    /// <summary>
    /// Maps a position to its index once the connection is removed. A wrapped (6,1) leaves
    /// positions 2 to 5, so 3 becomes 1; a plain (2,4) shifts later positions back by 3, so 6
    /// becomes 3.
    /// </summary>
    private static int Subdivide(in Arc connection, int value)
    {
        if (connection.Start > connection.End) {
            return value - connection.End - 1;
        }

        if (value < connection.Start) {
            return value;
        }

        return value - (connection.End - connection.Start) - 1;
    }

    private IEnumerable<int> GetRange(in Arc connection)
    {
        if (connection.Start > connection.End) {
            return Enumerable.Range(connection.Start, Points.Count - connection.Start)
                             .Concat(Enumerable.Range(0, connection.End + 1));
        }

        return Enumerable.Range(connection.Start, connection.End - connection.Start + 1);
    }

    /// <summary>
    /// After the cut, exactly one valid arc holding both neighbours of the removed span gets cut
    /// next; none or several stop the recursion, and Take(2) suffices to tell which.
    /// </summary>
    private CircularArcSet WithoutPoints(Arc connection)
    {
        CircularArcSet curve = Cut(connection);
        int n = Points.Count;
        int startIndex = Subdivide(in connection, (connection.Start + n - 1) % n);
        int endIndex = Subdivide(in connection, (connection.End + 1) % n);
        var spanning = curve.ValidArcs
                            .Where(e => e.Contains3(startIndex) && e.Contains3(endIndex))
                            .Take(2)
                            .ToList();
        if (spanning.Count != 1) {
            return curve;
        }

        return curve.WithoutPoints(spanning[0]);
    }

    /// <summary>
    /// With no points left, the labelling is the single result; a branch left with points but no
    /// valid arcs yields nothing.
    /// </summary>
    private IEnumerable<int[]> GetPolygons()
    {
        if (Points.Count == 0) {
            return new int[][] { _voronoiNearest.ToArray() };
        }

        return ValidArcs.Select(WithoutPoints).SelectMany(e => e.GetDistinctSequences(MaxIterations));
    }

    /// <summary>
    /// Labels the arc's point ids with its Id, keeps the other points in cycle order, drops arcs
    /// overlapping it and reindexes the rest through Subdivide.
    /// </summary>
    internal CircularArcSet Cut(Arc connection)
    {
        var subPoints = _voronoiNearest.ToList();
        foreach (var id in GetRange(in connection).Select(e => Points[e])) {
            subPoints[id] = connection.Id;
        }

        var newPoints = (
            connection.Start > connection.End
                ? _points.Skip(connection.End + 1)
                       .Take(connection.Start - connection.End - 1)
                : _points.Take(connection.Start)
                         .Concat(_points.Skip(connection.End + 1))
        ).ToList();

        var newConnections = Arcs.Where(
                                            e =>
                                                connection.Equals(e) is false
                                                && connection.Overlaps(e) is false
                                        )
                                        .Select(e => new Arc(
                                                    Subdivide(connection, e.Start),
                                                    Subdivide(connection, e.End),
                                                    e.Id
                                                )
                                        ).GroupBy(e => e.Id).SelectMany(
                                             group => {
                                                 var connections = group.ToList();
                                                 // Runs of one id that the removal made adjacent are
                                                 // joined in Start order.
                                                 connections.Sort((a, b) => a.Start.CompareTo(b.Start));

                                                 var result = new List<Arc>{connections[0]};
                                                 foreach (var toAdd in connections.Skip(1)) {
                                                     var last = result[result.Count - 1];
                                                     if (last.End + 1 == toAdd.Start) {
                                                         result[result.Count - 1] = new Arc(last.Start, toAdd.End, group.Key);
                                                     }
                                                     else {
                                                         result.Add(toAdd);
                                                     }
                                                 }

                                                 var lastElement = result[result.Count - 1];
                                                 // A last run ending just before the first one across
                                                 // the cycle end merges into it as a wrapped arc.
                                                 if (result.Count > 1 && (lastElement.End + 1) % newPoints.Count == result[0].Start) {
                                                     result[0]         = new Arc(lastElement.Start, result[0].End, group.Key);
                                                     result.RemoveAt(result.Count - 1);
                                                 }

                                                 return result;
                                             }
                                         )
                                        .ToList();
        return new CircularArcSet(newPoints, subPoints, newConnections);
    }

    public IEnumerable<int[]> GetDistinctSequences(int maxCount = MaxIterations)
    {
        return GetPolygons().Take(maxCount).Distinct(new SequenceEqualityComparer<int, int[]>());
    }

    /// <summary>
    /// Splits ascending positions into runs of consecutive values and joins the first and last
    /// across the cycle end: with count 6, 0,1,4,5 give [4,5,0,1].
    /// </summary>
    private static List<List<int>> GetSequences(IEnumerable<int> indices, int count)
    {
        var result = new List<List<int>>();
        foreach (var index in indices) {
            if (result.Count > 0) {
                var last = result[result.Count - 1];
                if (last[last.Count - 1] + 1 == index) {
                    last.Add(index);
                    continue;
                }
            }

            result.Add(new List<int> {index});
        }

        if (result.Count > 1) {
            var lastSequence = result[result.Count - 1];
            if (result[0][0] == 0 && lastSequence[lastSequence.Count - 1] == count - 1) {
                lastSequence.AddRange(result[0]);
                result.RemoveAt(0);
            }
        }

        return result;
    }

    #region Constructors

    private CircularArcSet(List<int> points, List<int> nearestVert, List<Arc> connections)
    {
        _points = points;
        _voronoiNearest = nearestVert;
        _connections = connections;
    }

    /// <summary>
    /// Each id in any point's adjacency list gets one arc per run found by GetSequences, and every
    /// label starts at -1.
    /// </summary>
    public CircularArcSet(List<int> points, List<List<int>> adjacency)
    {
        _points = points;
        _voronoiNearest = Enumerable.Repeat(-1, adjacency.Count).ToList();
        _connections = Points.SelectMany(e => adjacency[e])
                             .Distinct()
                             .SelectMany(
                                 id => GetSequences(
                                           Enumerable.Range(0, Points.Count)
                                                     .Where(i => adjacency[Points[i]].Contains(id)),
                                           Points.Count
                                       )
                                       .Select(sequence => new Arc(sequence[0], sequence[sequence.Count - 1], id))
                             )
                             .ToList();
    }
    #endregion Constructors
}
