using System;
using System.Globalization;

namespace SpinFire.LinearAlgebra.Primitives;

/// <summary>
/// A point in the plane (double precision).
/// </summary>
public struct Point2D : IEquatable<Point2D>, IFormattable
{
    public static readonly Point2D Origin = new Point2D(0.0, 0.0);

    public double X;
    public double Y;

    public Point2D(double x, double y)
    {
        X = x;
        Y = y;
    }

    /// <summary>Widening from float is exact.</summary>
    public Point2D(in Point2F point) : this(point.X, point.Y)
    {
    }

    public double DistanceTo(in Point2D other) => (other - this).Length();

    public static Point2D Midpoint(in Point2D first, in Point2D second) =>
        new Point2D((first.X + second.X) * 0.5, (first.Y + second.Y) * 0.5);

    public static Point2D Centroid(in Point2D first, in Point2D second, in Point2D third) =>
        new Point2D((first.X + second.X + third.X) / 3.0, (first.Y + second.Y + third.Y) / 3.0);

    public static Vector2D operator -(Point2D left, Point2D right) => new Vector2D(left.X - right.X, left.Y - right.Y);
    public static Point2D operator +(Point2D point, Vector2D vector) => new Point2D(point.X + vector.X, point.Y + vector.Y);
    public static bool operator ==(Point2D left, Point2D right) => left.Equals(right);
    public static bool operator !=(Point2D left, Point2D right) => !left.Equals(right);

    public bool Equals(Point2D other) => X == other.X && Y == other.Y;
    public override bool Equals(object obj) => obj is Point2D other && Equals(other);
    public override int GetHashCode() => Point3D.HashCode(X, Y, 0.0);

    public override string ToString() => ToString(null, CultureInfo.CurrentCulture);

    public string ToString(string format, IFormatProvider formatProvider) =>
        string.Format(formatProvider, "{0}, {1}", X.ToString(format, formatProvider), Y.ToString(format, formatProvider));
}
