using System;
using System.Collections.Generic;
using System.Linq;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.Graphics.Models.Markups.Graphics
{
    /// <summary>
    /// Plane curves of the 2D shapes: circular arcs through three points, and the control points
    /// of the smooth curve through a row of points; the shapes draw on the z = 0 plane.
    /// </summary>
    public static class PointUtility
    {
        /// <summary>
        /// Points along the circular arc from the first point through the second to the third; the
        /// approximation sets the number of pieces. Collinear points give the three points.
        /// </summary>
        public static Point2D[] DrawArc(Point2D[] arcPoints, HPS.ApproximationType approximation)
        {
            Point2D a = arcPoints[0], b = arcPoints[1], c = arcPoints[2];
            double d = 2 * (a.X * (b.Y - c.Y) + b.X * (c.Y - a.Y) + c.X * (a.Y - b.Y));
            if (Math.Abs(d) < 1e-12)
                return arcPoints.ToArray();

            double a2 = a.X * a.X + a.Y * a.Y, b2 = b.X * b.X + b.Y * b.Y, c2 = c.X * c.X + c.Y * c.Y;
            var center = new Point2D((a2 * (b.Y - c.Y) + b2 * (c.Y - a.Y) + c2 * (a.Y - b.Y)) / d,
                                     (a2 * (c.X - b.X) + b2 * (a.X - c.X) + c2 * (b.X - a.X)) / d);
            double radius = center.DistanceTo(a);
            double start = Math.Atan2(a.Y - center.Y, a.X - center.X);
            double sweep = Math.Atan2(c.Y - center.Y, c.X - center.X) - start;
            // The sweep runs the way that passes the middle point (d > 0: counterclockwise).
            if (d > 0) { if (sweep < 0) sweep += 2 * Math.PI; }
            else if (sweep > 0) sweep -= 2 * Math.PI;

            int pieces = approximation == HPS.ApproximationType.Low ? 8 : approximation == HPS.ApproximationType.High ? 64 : 24;
            return Enumerable.Range(0, pieces + 1)
                .Select(i => start + sweep * i / pieces)
                .Select(angle => new Point2D(center.X + radius * Math.Cos(angle), center.Y + radius * Math.Sin(angle)))
                .ToArray();
        }

        /// <summary>
        /// Control points of the cubic pieces of the smooth (Catmull-Rom) curve through the points
        /// from offset on, count of them: each point, then two control points toward the next.
        /// After the first point the row starts with the control point that leads into the point
        /// at offset. False when fewer than two points are asked for.
        /// </summary>
        public static bool GetOverlayPointsFromSpline(Point2D[] points, int offset, int count, out Point2D[] overlayPoints)
        {
            overlayPoints = null;
            if (count < 2 || offset < 0 || offset + count > points.Length)
                return false;

            Vector2D Tangent(int i) => (points[Math.Min(i + 1, points.Length - 1)] - points[Math.Max(i - 1, 0)]) * 0.5;
            var result = new List<Point2D>();
            if (offset > 0)
                result.Add(points[offset] + Tangent(offset) * (-1.0 / 3));
            for (int i = offset; i < offset + count - 1; i++)
            {
                result.Add(points[i]);
                result.Add(points[i] + Tangent(i) * (1.0 / 3));
                result.Add(points[i + 1] + Tangent(i + 1) * (-1.0 / 3));
            }
            result.Add(points[offset + count - 1]);
            overlayPoints = result.ToArray();
            return true;
        }

        public static Point2D[] ToList2DPoints(this IList<HPS.Point> points) => points.Select(p => new Point2D(p.x, p.y)).ToArray();

        public static HPS.Point[] ToList3DPoints(this IList<Point2D> points) => points.Select(p => new HPS.Point((float)p.X, (float)p.Y, 0)).ToArray();
    }
}
