/*
 * Models a right circular cone from an apex, an axis, a half-angle in degrees and a height, and
 * derives its base radius, total surface area, volume and centroid from those four fields on each
 * call. It formats itself as a bracketed, culture-aware list of the same fields. The private
 * static helpers serve point-based work. ComputeProjections reports each point's distance to a
 * segment. TryFitCircle first checks for coincident points, then has TrySelectThreePoints pick a
 * well-spread, non-collinear triple and asks CircularGeometry for the circle through it.
 */
using MathNet.Numerics.Optimization;
using SpinFire.LinearAlgebra.Primitives;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;


internal partial class Cone : IPointProvider<Point3D>, IFormattable, IArea, IMeasurable
{
    /// <summary>
    /// Every derived quantity below is computed again from these four fields on each call; nothing
    /// is cached.
    /// </summary>
    private readonly Point3D apex;
    private readonly Vector3D axis;
    /// <summary>
    /// Half the opening angle in degrees: GetRadius converts it to radians before taking the
    /// tangent.
    /// </summary>
    private readonly double halfAngle;
    private readonly double height;

    public Point3D Apex => apex;
    public Vector3D Axis => axis;
    public double HalfAngle => halfAngle;
    public double Height => height;

    /// <summary>
    /// Pairs a point's distance to the segment with the nearest point on that segment.
    /// </summary>
    private readonly struct Projection
    {
        public readonly double Distance;
        public readonly Point3D Point;
        public Projection(double distance, in Point3D point) { this.Distance = distance; this.Point = point; }
    }

    private const double Epsilon = 1e-12;
    private const double StepSize = 0.01;
    /// <summary>
    /// Distance threshold in model units. Points closer than this to the first point count as
    /// coincident, and a third circle point must lie farther than this from the line through the
    /// first two.
    /// </summary>
    private const double Tolerance = 1e-07;
    private const double ScaleFactor = 100d;
    private const double LargeValue = 1e+12;
    private const double MaxIterations = 500d;

    /// <summary>
    /// Measures each point against the segment start–end by passing a two-point polyline to
    /// PointPolylineDistance, and discards the returned parameter along the segment. The result has
    /// one entry per input point, in the same order, and an empty list yields an empty array.
    /// </summary>
    private static Projection[] ComputeProjections(IList<Point3D> points, in Point3D start, in Point3D end)
    {
        Point3D[] array = new Point3D[]
        {
            start,
            end
        };
        int count = points.Count;
        Projection[] projections = new Projection[count];
        for (int i = 0; i < count; i++)
        {
            double parameter;
            Point3D closest;
            Point3D current = points[i];
            double distance = PointPolylineDistance.Distance(current, array, out closest, out parameter);
            projections[i] = new Projection(distance, closest);
        }
        return projections;
    }

    /// <summary>
    /// Returns true with zero radius when all points coincide, or the circle through three selected
    /// points when CircularGeometry can build one. Otherwise it returns false with the origin and zero radius.
    /// </summary>
    private static bool TryFitCircle(List<Point3D> points, out Point3D center, out double radius)
    {
        // All points at one spot give a zero-radius circle centred there. The list must hold at
        // least one point, since points[0] is read.
        if (Cone.AreCoincident(points))
        {
            center = points[0];
            radius = 0.0;
            return true;
        }
        Point3D first;
        Point3D second;
        Point3D third;
        if (Cone.TrySelectThreePoints(points, out first, out second, out third))
        {
            CircularGeometry probe;
            bool created = CircularGeometry.CircleCenterAndRadiusByThreePoints(first, second, third, out probe);
            // CircularGeometry can still refuse the triple, and that case drops through to the
            // false result below.
            if (created)
            {
                center = probe.Center;
                radius = probe.Radius;
                return true;
            }
        }
        center = Point3D.Origin;
        radius = 0.0;
        return false;
    }

    /// <summary>Centre of mass of the solid cone: a quarter of the height up from the base.</summary>
    public Point3D ComputeCenter() => apex + axis.Normalize() * (0.75 * height);

    /// <summary>True when all points lie within Tolerance of the first.</summary>
    private static bool AreCoincident(List<Point3D> points)
    {
        foreach (var point in points)
        {
            if (point.DistanceTo(points[0]) > Tolerance)
                return false;
        }

        return true;
    }

    /// <summary>
    /// Three well spread points for a circle: the first point, the point farthest from it, and
    /// the point farthest from the line through those two. False when all points are collinear.
    /// </summary>
    private static bool TrySelectThreePoints(List<Point3D> points, out Point3D first, out Point3D second, out Point3D third)
    {
        first = points[0];
        var start = first;
        second = first;
        foreach (var point in points)
        {
            // The strict comparison keeps the earliest of equally distant points, and second stays
            // equal to first only when every point coincides with it.
            if (point.DistanceSquaredTo(start) > second.DistanceSquaredTo(start))
                second = point;
        }

        Vector3D direction = second - first;
        third = first;
        double best = 0.0;
        foreach (var point in points)
        {
            // The length of (p − start) × direction equals the point's distance from the line
            // times the length of direction, so squared lengths are compared and no square root is
            // needed.
            double away = (point - start).Cross(direction).LengthSquared();
            if (away > best)
            {
                best = away;
                third = point;
            }
        }

        // Scaling by the squared length of direction turns this into a test that the third point
        // lies more than Tolerance from the line. With a direction of length 2 and a point 1 unit
        // off the line, away = 4 against 4·Tolerance², so the triple is accepted.
        return best > Tolerance * Tolerance * direction.LengthSquared();
    }

    public double GetRadius()
    {
        // The base radius is height × tan(half-angle), so height 2 and half-angle 45° give radius
        // 2.
        return this.Height * Math.Tan(HalfAngle * SpinFire.LinearAlgebra.Utilities.AngleUtilities.DegreesToRadians);
    }

    public double Area()
    {
        double radius = this.GetRadius();
        // Base disc πr² plus lateral surface πr·s, where s = √(h² + r²) is the slant height. With
        // r = 3 and h = 4, s = 5 and the area is π·3·(3 + 5) = 24π.
        return Math.PI * radius * (radius + Math.Sqrt(this.Height * this.Height + radius * radius));
    }

    public double Measure()
    {
        double radius = this.GetRadius();
        // One third of the volume of the cylinder with the same base and height, so r = 3 and h =
        // 4 give 12π.
        return Math.PI * radius * radius * (this.Height / 3.0);
    }

    public override string ToString()
    {
        return ToString("G", CultureInfo.InvariantCulture);
    }

    public string ToInvariantString(string format)
    {
        return ToString(format, CultureInfo.InvariantCulture);
    }

    public string ToString(string format, IFormatProvider provider)
    {
        StringBuilder stringBuilder = new StringBuilder();
        // The culture's number-group separator delimits the fields, which gives a comma under the
        // invariant culture that ToString() and ToInvariantString pass in.
        string numberGroupSeparator = NumberFormatInfo.GetInstance(provider).NumberGroupSeparator;
        stringBuilder.Append('[').Append(this.Apex.ToString(format, provider)).Append(numberGroupSeparator)
                     .Append(' ').Append(this.Axis.ToString(format, provider)).Append(numberGroupSeparator)
                     .Append(' ').Append(this.HalfAngle.ToString(format, provider)).Append(numberGroupSeparator)
                     .Append(' ').Append(this.Height.ToString(format, provider)).Append(']');
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Stores the arguments as given: the axis is not normalized and neither the angle nor the
    /// height is range-checked, so ComputeCenter normalizes the axis itself.
    /// </summary>
    public Cone(in Point3D apex, in Vector3D axis, double halfAngle, double height)
    {
        this.apex = apex;
        this.axis = axis;
        this.halfAngle = halfAngle;
        this.height = height;
    }
}
