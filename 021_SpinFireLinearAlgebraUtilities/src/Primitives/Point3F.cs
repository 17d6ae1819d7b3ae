using System;
using System.Globalization;

namespace SpinFire.LinearAlgebra.Primitives;

/// <summary>
/// A point in 3D space (single precision).
/// </summary>
public struct Point3F : IEquatable<Point3F>, IFormattable
{
    public float X;
    public float Y;
    public float Z;

    public Point3F(float x, float y, float z)
    {
        X = x;
        Y = y;
        Z = z;
    }

    /// <summary>Rounds each coordinate to single precision.</summary>
    public Point3F(in Point3D point) : this((float)point.X, (float)point.Y, (float)point.Z)
    {
    }

    public static Vector3F operator -(Point3F left, Point3F right) => new Vector3F(left.X - right.X, left.Y - right.Y, left.Z - right.Z);
    public static Point3F operator +(Point3F point, Vector3F vector) => new Point3F(point.X + vector.X, point.Y + vector.Y, point.Z + vector.Z);
    public static bool operator ==(Point3F left, Point3F right) => left.Equals(right);
    public static bool operator !=(Point3F left, Point3F right) => !left.Equals(right);

    public bool Equals(Point3F other) => X == other.X && Y == other.Y && Z == other.Z;
    public override bool Equals(object obj) => obj is Point3F other && Equals(other);
    public override int GetHashCode() => Point3D.HashCode(X, Y, Z);

    public override string ToString() => ToString(null, CultureInfo.CurrentCulture);

    public string ToString(string format, IFormatProvider formatProvider) =>
        string.Format(formatProvider, "{0}, {1}, {2}", X.ToString(format, formatProvider), Y.ToString(format, formatProvider), Z.ToString(format, formatProvider));
}
