using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.LinearAlgebra.Utilities;

namespace SpinFire.UI.Graphics.Models.Markups.Selection
{
    /// <summary>The points of a mesh given as consecutive runs (strips) of the stated lengths.</summary>
    public class PolyPoint
    {
        public Point3D[] Points { get; }
        public int[] Lengths { get; }

        public PolyPoint(IEnumerable<Point3D> points, int[] lengths)
        {
            Points = points.ToArray();
            Lengths = lengths;
        }
    }

    public class PathPoint
    {
        public Point3D Point { get; }
        public Vector3D Direction { get; }
        public double Diameter { get; }

        public PathPoint(in Point3D point, in Vector3D direction, double diameter)
        {
            Point = point;
            Direction = direction;
            Diameter = diameter;
        }
    }

    /// <summary>A tube's centre line as a sequence of points, each with the tube's direction and diameter there.</summary>
    public class SequenceOfArcData
    {
        private const int SliceCount = 64;

        /// <summary>A point of the centre line (its members sit on a base class, as a type cannot hold a member of its own name).</summary>
        public class Point : PathPoint
        {
            public Point(in Point3D point, in Vector3D direction, double diameter) : base(point, direction, diameter)
            {
            }
        }

        public List<Point> Points { get; }

        public SequenceOfArcData(List<Point> points) => Points = points;

        /// <summary>
        /// Estimates the centre line of the tube meshes: the points are cut into slices along their
        /// widest spread; each slice's centre is a path point, twice its mean distance from the slice's
        /// points the diameter, and the way to the next centre the direction. Null for fewer than three points.
        /// </summary>
        public static SequenceOfArcData CreateSmoothUsingPolyLines(PolyPoint polyPoint, CancellationToken cancellationToken, Action<double> progress)
        {
            Point3D[] points = polyPoint.Points;
            if (!PlaneUtilities.GetFittingPlane(PlaneUtilities.DefaultAccuracy, points, null, out Point3D center, out _, out Vector3D axisX, out _))
                return null;

            Vector3D axis = axisX.Normalize();
            double[] along = points.Select(p => (p - center).Dot(axis)).ToArray();
            double min = along.Min(), width = Math.Max(along.Max() - min, double.Epsilon);
            var centres = new List<(Point3D Centre, double Diameter)>();
            foreach (var slice in points.Select((p, i) => (p, i)).GroupBy(x => Math.Min(SliceCount - 1, (int)((along[x.i] - min) / width * SliceCount))).OrderBy(g => g.Key))
            {
                cancellationToken.ThrowIfCancellationRequested();
                Point3D centre = (Point3D)(slice.Aggregate(Vector3D.Zero, (sum, x) => sum + (Vector3D)x.p) / slice.Count());
                centres.Add((centre, 2 * slice.Average(x => x.p.DistanceTo(centre))));
                progress?.Invoke(100.0 * slice.Key / SliceCount);
            }

            return new SequenceOfArcData(centres.Select((c, i) => new Point(c.Centre,
                (centres[Math.Min(i + 1, centres.Count - 1)].Centre - centres[Math.Max(i - 1, 0)].Centre).Normalize(), c.Diameter)).ToList());
        }

        /// <summary>
        /// The path points in order, from the one nearest the first picked point, with the picked points
        /// put in place of the path points nearest them: the picked points lead and the rest follow.
        /// </summary>
        public IEnumerable<Point> AlignSequenceOfArcs(List<Point> picked)
        {
            if (picked.Count == 0 || Points.Count == 0)
                return picked;
            int Nearest(Point3D p) => Points.Select((q, i) => (d: q.Point.DistanceTo(p), i)).Min().i;
            int start = Nearest(picked[0].Point), last = Nearest(picked[picked.Count - 1].Point);
            IEnumerable<Point> rest = last >= start ? Points.Skip(last + 1) : Points.Take(last).Reverse();
            return picked.Concat(rest);
        }
    }
}
