using System;
using System.Globalization;

namespace SpinFire.LinearAlgebra.Primitives;

/// <summary>
/// A direction or displacement in the plane (double precision).
/// </summary>
public struct Vector2D : IEquatable<Vector2D>, IFormattable
{
    public double X;
    public double Y;

    public Vector2D(double x, double y)
    {
        X = x;
        Y = y;
    }

    /// <summary>The vector from the origin to <paramref name="point"/>.</summary>
    public Vector2D(in Point2D point) : this(point.X, point.Y)
    {
    }

    public double Dot(in Vector2D other) => X * other.X + Y * other.Y;

    /// <summary>The z component of the 3D cross product: positive when <paramref name="other"/> turns counter-clockwise.</summary>
    public double Cross(in Vector2D other) => X * other.Y - Y * other.X;

    public double Length() => Math.Sqrt(X * X + Y * Y);

    public Vector2D Normalize() => this / Length();

    public static Vector2D operator +(Vector2D left, Vector2D right) => new Vector2D(left.X + right.X, left.Y + right.Y);
    public static Vector2D operator -(Vector2D left, Vector2D right) => new Vector2D(left.X - right.X, left.Y - right.Y);
    public static Vector2D operator -(Vector2D vector) => new Vector2D(-vector.X, -vector.Y);
    public static Vector2D operator *(Vector2D vector, double factor) => new Vector2D(vector.X * factor, vector.Y * factor);
    public static Vector2D operator *(double factor, Vector2D vector) => vector * factor;
    public static Vector2D operator /(Vector2D vector, double divisor) => new Vector2D(vector.X / divisor, vector.Y / divisor);
    public static bool operator ==(Vector2D left, Vector2D right) => left.Equals(right);
    public static bool operator !=(Vector2D left, Vector2D right) => !left.Equals(right);

    public bool Equals(Vector2D other) => X == other.X && Y == other.Y;
    public override bool Equals(object obj) => obj is Vector2D other && Equals(other);
    public override int GetHashCode() => Point3D.HashCode(X, Y, 0.0);

    public override string ToString() => ToString(null, CultureInfo.CurrentCulture);

    public string ToString(string format, IFormatProvider formatProvider) =>
        string.Format(formatProvider, "{0}, {1}", X.ToString(format, formatProvider), Y.ToString(format, formatProvider));
}
