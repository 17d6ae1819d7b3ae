using System;
using System.Globalization;

namespace SpinFire.LinearAlgebra.Primitives;

/// <summary>
/// A point in the plane (single precision).
/// </summary>
public struct Point2F : IEquatable<Point2F>, IFormattable
{
    public float X;
    public float Y;

    public Point2F(float x, float y)
    {
        X = x;
        Y = y;
    }

    /// <summary>Rounds each coordinate to single precision.</summary>
    public Point2F(in Point2D point) : this((float)point.X, (float)point.Y)
    {
    }

    public static Vector2F operator -(Point2F left, Point2F right) => new Vector2F(left.X - right.X, left.Y - right.Y);
    public static Point2F operator +(Point2F point, Vector2F vector) => new Point2F(point.X + vector.X, point.Y + vector.Y);
    public static bool operator ==(Point2F left, Point2F right) => left.Equals(right);
    public static bool operator !=(Point2F left, Point2F right) => !left.Equals(right);

    public bool Equals(Point2F other) => X == other.X && Y == other.Y;
    public override bool Equals(object obj) => obj is Point2F other && Equals(other);
    public override int GetHashCode() => Point3D.HashCode(X, Y, 0.0);

    public override string ToString() => ToString(null, CultureInfo.CurrentCulture);

    public string ToString(string format, IFormatProvider formatProvider) =>
        string.Format(formatProvider, "{0}, {1}", X.ToString(format, formatProvider), Y.ToString(format, formatProvider));
}
