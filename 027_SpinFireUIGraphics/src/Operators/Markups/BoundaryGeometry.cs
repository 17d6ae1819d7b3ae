using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SpinFire.LinearAlgebra.Utilities;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.UI.Graphics.Operators.Markups
{
    /// <summary>
    /// A surface to show: points and a face list (each face a count followed by that many point indices).
    /// Several join into one by appending their points and shifting their indices.
    /// </summary>
    public class ShapeVisualization
    {
        public Point3D[] Points { get; }
        public int[] PointIndices { get; }

        public ShapeVisualization(Point3D[] points, int[] pointIndices)
        {
            Points = points;
            PointIndices = pointIndices;
        }

        public ShapeVisualization(List<ShapeVisualization> shapes)
        {
            var points = new List<Point3D>();
            var indices = new List<int>();
            foreach (ShapeVisualization shape in shapes)
            {
                int offset = points.Count;
                for (int i = 0; i < shape.PointIndices.Length; i += shape.PointIndices[i] + 1)
                {
                    indices.Add(shape.PointIndices[i]);
                    indices.AddRange(shape.PointIndices.Skip(i + 1).Take(shape.PointIndices[i]).Select(index => index + offset));
                }
                points.AddRange(shape.Points);
            }
            Points = points.ToArray();
            PointIndices = indices.ToArray();
        }
    }

    /// <summary>A convex hull in the plane, its points counter-clockwise.</summary>
    public class ConvexHull2D : IEnumerable<Point2D>
    {
        private readonly Point2D[] _points;

        public ConvexHull2D(Point2D[] points) => _points = points;

        public double Area() => ProfileGeometry.SignedArea(_points);

        /// <summary>The centre of the hull's area.</summary>
        public Point2D Origin() => ProfileGeometry.Centroid(_points);

        /// <summary>The hull as one face, its points taken clockwise: the count, then the indices.</summary>
        public int[] Clockwise() => new[] { _points.Length }.Concat(Enumerable.Range(0, _points.Length).Reverse()).ToArray();

        public IEnumerator<Point2D> GetEnumerator() => ((IEnumerable<Point2D>)_points).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public static class CGAlgorithms
    {
        /// <summary>Andrew's monotone chain; false when the points span no area.</summary>
        public static bool ComputeConvexHull(IEnumerable<Point2D> points, out ConvexHull2D convexHull)
        {
            var sorted = points.Distinct().OrderBy(p => p.X).ThenBy(p => p.Y).ToList();
            var hull = new List<Point2D>();
            for (int pass = 0; pass < 2 && sorted.Count >= 3; pass++)
            {
                int start = hull.Count;
                foreach (Point2D p in sorted)
                {
                    while (hull.Count >= start + 2 && (hull[hull.Count - 1] - hull[hull.Count - 2]).Cross(p - hull[hull.Count - 2]) <= 0.0)
                        hull.RemoveAt(hull.Count - 1);
                    hull.Add(p);
                }
                hull.RemoveAt(hull.Count - 1);
                sorted.Reverse();
            }

            convexHull = new ConvexHull2D(hull.ToArray());
            return hull.Count >= 3;
        }
    }

    /// <summary>
    /// The area enclosed by a chain of profile points: a plane is fitted through the points (those the
    /// filter accepts), and the profile, laid in that plane, gives the area, its centre and the surface shown.
    /// </summary>
    public static class FittingPlaneInOutOfProfilePointsFinder
    {
        public static bool TryExecute(List<Point3D> profilePoints, ShapeVisualization[] shapes, IPointFilter filter,
            out double area, out Point3D origin, out ShapeVisualization shapeVisualization)
        {
            area = 0;
            origin = default;
            shapeVisualization = null;
            if (profilePoints.Count < 3 || !PlaneUtilities.GetFittingPlane(PlaneUtilities.DefaultAccuracy, profilePoints, filter,
                    out Point3D center, out _, out Vector3D axisX, out Vector3D axisY))
                return false;

            Vector3D u = axisX.Normalize(), v = axisY.Normalize();
            Point2D[] inPlane = profilePoints.Select(p => new Point2D((p - center).Dot(u), (p - center).Dot(v))).ToArray();
            area = System.Math.Abs(ProfileGeometry.SignedArea(inPlane));
            Point2D centroid = ProfileGeometry.Centroid(inPlane);
            origin = center + u * centroid.X + v * centroid.Y;
            shapeVisualization = new ShapeVisualization(inPlane.Select(p => center + u * p.X + v * p.Y).ToArray(),
                new[] { inPlane.Length }.Concat(Enumerable.Range(0, inPlane.Length)).ToArray());
            return area > 0;
        }
    }

    internal static class ProfileGeometry
    {
        /// <summary>Shoelace area of a closed polygon, positive counter-clockwise.</summary>
        internal static double SignedArea(Point2D[] polygon)
        {
            double sum = 0;
            for (int i = 0; i < polygon.Length; i++)
            {
                Point2D a = polygon[i], b = polygon[(i + 1) % polygon.Length];
                sum += a.X * b.Y - b.X * a.Y;
            }
            return sum / 2;
        }

        /// <summary>The centre of a polygon's area; the mean of its points when it has none.</summary>
        internal static Point2D Centroid(Point2D[] polygon)
        {
            double area = SignedArea(polygon), x = 0, y = 0;
            if (System.Math.Abs(area) < 1e-12)
                return polygon.Length == 0 ? Point2D.Origin : new Point2D(polygon.Average(p => p.X), polygon.Average(p => p.Y));
            for (int i = 0; i < polygon.Length; i++)
            {
                Point2D a = polygon[i], b = polygon[(i + 1) % polygon.Length];
                double cross = a.X * b.Y - b.X * a.Y;
                x += (a.X + b.X) * cross;
                y += (a.Y + b.Y) * cross;
            }
            return new Point2D(x / (6 * area), y / (6 * area));
        }
    }
}
