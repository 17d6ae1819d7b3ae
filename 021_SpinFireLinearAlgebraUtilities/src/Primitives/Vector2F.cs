using System;
using System.Globalization;

namespace SpinFire.LinearAlgebra.Primitives;

/// <summary>
/// A direction or displacement in the plane (single precision).
/// </summary>
public struct Vector2F : IEquatable<Vector2F>, IFormattable
{
    public float X;
    public float Y;

    public Vector2F(float x, float y)
    {
        X = x;
        Y = y;
    }

    public float Length() => (float)Math.Sqrt(X * X + Y * Y);

    public static Vector2F operator +(Vector2F left, Vector2F right) => new Vector2F(left.X + right.X, left.Y + right.Y);
    public static Vector2F operator -(Vector2F left, Vector2F right) => new Vector2F(left.X - right.X, left.Y - right.Y);
    public static Vector2F operator *(Vector2F vector, float factor) => new Vector2F(vector.X * factor, vector.Y * factor);
    public static bool operator ==(Vector2F left, Vector2F right) => left.Equals(right);
    public static bool operator !=(Vector2F left, Vector2F right) => !left.Equals(right);

    public bool Equals(Vector2F other) => X == other.X && Y == other.Y;
    public override bool Equals(object obj) => obj is Vector2F other && Equals(other);
    public override int GetHashCode() => Point3D.HashCode(X, Y, 0.0);

    public override string ToString() => ToString(null, CultureInfo.CurrentCulture);

    public string ToString(string format, IFormatProvider formatProvider) =>
        string.Format(formatProvider, "{0}, {1}", X.ToString(format, formatProvider), Y.ToString(format, formatProvider));
}
