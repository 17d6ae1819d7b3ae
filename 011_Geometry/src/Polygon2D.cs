/*
 * Treats an array of 2D points as a closed polygon whose last point joins back to the first.
 * Orientation, ComputeArea and ComputeCentroid each sum over that closed edge loop. Triangulate
 * uses Orientation to pick a corner test, then clips ears from a list of remaining vertex indices.
 * PredicateCache holds lazily created delegates for that test, and TriangulationState and
 * EarCandidate carry the loop's position and corner points into the LINQ filters that check the
 * other vertices. TryFromPlanarPoints builds a polygon by projecting a Polygon3D onto its fitted
 * plane.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SpinFire.LinearAlgebra.Primitives;

internal partial class Polygon2D : ReadOnlyArray<Point2D>, IPointProvider<Point2D>, IArea
{
    /// <summary>
    /// Each term (x_i − x_{i+1})(y_i + y_{i+1}), summed over the closed loop, gives twice the
    /// signed area, which is positive for counter-clockwise order. The unit square (0,0), (1,0),
    /// (1,1), (0,1) sums to 2 and gives Left. A negative sum gives Right, and a zero-area polygon
    /// counts as Left. At least one point is needed, because items.Length - 1 is read.
    /// </summary>
    public Side Orientation
    {
        get
        {
            double edgeSum = 0.0;
            for (int index = 1; index < this.items.Length; ++index)
            {
                Point2D previous = this.items[index - 1];
                Point2D current = this.items[index];
                edgeSum += (previous.X - current.X) * (previous.Y + current.Y);
            }

            Point2D last = this.items[this.items.Length - 1];
            Point2D first = this.items[0];
            double closedSum = edgeSum + (last.X - first.X) * (last.Y + first.Y);
            return !(closedSum < 0.0) ? Side.Left : Side.Right;
        }
    }

    public static Polygon2D FromEnumerable(IEnumerable<Point2D> points)
    {
        return new Polygon2D(System.Linq.Enumerable.ToArray<Point2D>(points));
    }

    /// <summary>
    /// Fails only for an empty sequence; no shape checks are made.
    /// </summary>
    public static bool TryCreate(IEnumerable<Point2D> points, out Polygon2D polygon)
    {
        var array = System.Linq.Enumerable.ToArray<Point2D>(points);
        if (array.Length == 0)
        {
            polygon = null;
            return false;
        }
        polygon = new Polygon2D(array);
        return true;
    }

    /// <summary>
    /// Succeeds only when Polygon3D.TryCreate accepts the points, which includes its convexity
    /// check; on failure, plane is ZeroPlane and polygon is null.
    /// </summary>
    public static bool TryFromPlanarPoints(IEnumerable<Point3D> points, out Polygon2D polygon, out PlaneEquation plane)
    {
        Polygon3D polygon3D;
        if (!Polygon3D.TryCreate(points, out polygon3D))
        {
            plane = PlaneEquation.ZeroPlane;
            polygon = null;
            return false;
        }
        polygon = polygon3D.ProjectToPolygon2D(out plane);
        return true;
    }

    /// <summary>
    /// Shoelace formula built from cross products of consecutive position vectors plus the closing
    /// edge. The absolute value drops orientation, and two or fewer points give 0.
    /// </summary>
    public static double ComputeArea(IList<Point2D> points)
    {
        int count = points.Count;
        if (count <= 2)
            return 0.0;
        double crossSum = 0.0;
        int index;
        Vector2D previous;
        Vector2D current;
        for (index = 1; index < count; ++index)
        {
            Point2D point = points[index - 1];
            previous = new Vector2D(ref point);
            point = points[index];
            current = new Vector2D(ref point);
            crossSum += previous.Cross(ref current);
        }

        Point2D lastPoint = points[count - 1];
        Vector2D last = new Vector2D(ref lastPoint);
        Point2D firstPoint = points[0];
        Vector2D first = new Vector2D(ref firstPoint);
        var doubledArea = crossSum + last.Cross(ref first);
        return Math.Abs(0.5 * doubledArea);
    }

    public Point2D ComputeCenter()
    {
        return ComputeCentroid(this.items);
    }

    public double Area()
    {
        return ComputeArea(this.items);
    }

    /// <summary>
    /// Area centroid of a simple polygon; a polygon without area (fewer than three points or all
    /// on a line) gives the mean of its points.
    /// </summary>
    public static Point2D ComputeCentroid(IList<Point2D> points)
    {
        double doubledArea = 0.0, x = 0.0, y = 0.0;
        for (int i = 0; i < points.Count; i++)
        {
            Point2D p = points[i], q = points[(i + 1) % points.Count];
            double cross = p.X * q.Y - q.X * p.Y;
            doubledArea += cross;
            x += (p.X + q.X) * cross;
            y += (p.Y + q.Y) * cross;
        }

        // The square (0,0), (2,0), (2,2), (0,2) gives doubledArea 8 and an x sum of 24, so the
        // centroid x is 24 / 24 = 1. Otherwise the mean of the points is used, and an empty list
        // makes both sums 0/0, which gives NaN.
        if (Math.Abs(doubledArea) > 1e-300)
            return new Point2D(x / (3.0 * doubledArea), y / (3.0 * doubledArea));
        double sumX = 0.0, sumY = 0.0;
        foreach (var p in points)
        {
            sumX += p.X;
            sumY += p.Y;
        }

        return new Point2D(sumX / points.Count, sumY / points.Count);
    }

    /// <summary>
    /// Returns a flat list in which each polygon is a count followed by that many indices into the
    /// points. Fewer than four points come back as one polygon [n, 0, ..., n-1], so three points
    /// give [3, 0, 1, 2] and no points give [0]. Otherwise each entry is a triangle [3, a, b, c]
    /// from ear clipping, with corners in the polygon's order.
    /// </summary>
    public int[] Triangulate()
    {
        var state = new Polygon2D.TriangulationState();
        state.polygon = this;
        if (this.items.Length < 4)
        {
            var array = System.Linq.Enumerable.ToArray<int>(System.Linq.Enumerable.Range(-1, this.items.Length + 1));
            array[0] = this.items.Length;
            return array;
        }

        // A corner counts as convex when its turn matches the polygon's Orientation; each delegate
        // is created once and kept in a static field.
        Func<Point2D, Point2D, Point2D, bool> cornerTest = Orientation == Side.Left
            ? Polygon2D.PredicateCache.counterClockwiseTest ?? (Polygon2D.PredicateCache.counterClockwiseTest = new Func<Point2D, Point2D, Point2D, bool>(Polygon2D.PredicateCache.Instance.IsCounterClockwise))
            : Polygon2D.PredicateCache.clockwiseTest ?? (Polygon2D.PredicateCache.clockwiseTest = new Func<Point2D, Point2D, Point2D, bool>(Polygon2D.PredicateCache.Instance.IsClockwise));
        var result = new List<int>();
        List<int> remaining = System.Linq.Enumerable.ToList<int>(System.Linq.Enumerable.Range(0, this.items.Length));
        // count is a rejection budget of n. It drops only on rejected corners and is never
        // restored, so the loop ends after n rejections in total.
        int count = remaining.Count;
        state.startIndex = 0;
        while (count > 0 && remaining.Count > 3)
        {
            var candidate = new Polygon2D.EarCandidate();
            candidate.state = state;
            candidate.prevIndex = (candidate.state.startIndex - 1 + remaining.Count) % remaining.Count;
            candidate.nextIndex = (candidate.state.startIndex + 1) % remaining.Count;
            int prevVertex = remaining[candidate.prevIndex];
            int vertex = remaining[candidate.state.startIndex];
            int nextVertex = remaining[candidate.nextIndex];
            candidate.prevPoint = this.items[prevVertex];
            candidate.currPoint = this.items[vertex];
            candidate.nextPoint = this.items[nextVertex];
            // A corner is clipped only if it passes the test and none of the other remaining
            // vertices satisfies the four-point TriangleTest.Contains check against the triangle.
            if (cornerTest(candidate.prevPoint, candidate.currPoint, candidate.nextPoint) && System.Linq.Enumerable.All<int>(
                    System.Linq.Enumerable.Where<int>(remaining, new Func<int, int, bool>(candidate.IsOtherVertex)),
                    new Func<int, bool>(candidate.HasNoPointInTriangle)))
            {
                result.Add(3);
                result.Add(prevVertex);
                result.Add(vertex);
                result.Add(nextVertex);
                remaining.RemoveAt(candidate.state.startIndex);
                // Steps back to the previous neighbour, which now sits one position earlier:
                // remaining [0, 1, 2, 3, 4] clipped at position 0 becomes [1, 2, 3, 4] with
                // startIndex 3, which is vertex 4.
                candidate.state.startIndex = (candidate.state.startIndex + remaining.Count - 1) % remaining.Count;
            }
            else
            {
                // Moves on to the next corner, wrapping around the remaining list.
                candidate.state.startIndex = (candidate.state.startIndex + 1) % remaining.Count;
                --count;
            }
        }

        // Whatever remains is fanned from remaining[0]. This is a single triangle when three entries
        // are left, and more when the rejection budget ran out.
        for (var index = 2; index < remaining.Count; ++index)
        {
            result.Add(3);
            result.Add(remaining[0]);
            result.Add(remaining[index - 1]);
            result.Add(remaining[index]);
        }

        return result.ToArray();
    }

    private Polygon2D(Point2D[] points)
        : base(points)
    {
    }

    /// <summary>
    /// Holds the instance methods behind the two cached delegates that Triangulate uses.
    /// </summary>
    [Serializable]
    private sealed class PredicateCache
    {
        public static Func<Point2D, Point2D, Point2D, bool> clockwiseTest;
        public static Func<Point2D, Point2D, Point2D, bool> counterClockwiseTest;
        public static readonly PredicateCache Instance = new PredicateCache();

        internal bool IsClockwise(Point2D first, Point2D second, Point2D third)
        {
            return TriangleTest.IsClockwise(first, second, third);
        }

        internal bool IsCounterClockwise(Point2D first, Point2D second, Point2D third)
        {
            return TriangleTest.IsCounterClockwise(first, second, third);
        }
    }

    /// <summary>
    /// Shared by all EarCandidate objects of one Triangulate call, so the filters see the current
    /// start position.
    /// </summary>
    private sealed class TriangulationState
    {
        public int startIndex;
        public Polygon2D polygon;
    }

    private sealed class EarCandidate
    {
        public int prevIndex;
        public int nextIndex;
        public Point2D prevPoint;
        public Point2D currPoint;
        public Point2D nextPoint;
        public TriangulationState state;

        /// <summary>
        /// Used with the indexed Where overload, so index is a position in remaining, not a vertex
        /// number; the three corner positions are excluded.
        /// </summary>
        internal bool IsOtherVertex(int vertex, int index)
        {
            if (index != this.prevIndex && index != this.state.startIndex)
                return index != this.nextIndex;
            return false;
        }

        /// <summary>
        /// vertex is an index into the polygon's points, read through the state's polygon.
        /// </summary>
        internal bool HasNoPointInTriangle(int vertex)
        {
            return !TriangleTest.Contains(in this.state.polygon.items[vertex], in this.prevPoint, in this.currPoint, in this.nextPoint);
        }
    }
}
