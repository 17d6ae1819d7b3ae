using System;
using System.Globalization;
using SpinFire.LinearAlgebra.Utilities;

namespace SpinFire.LinearAlgebra.Primitives;

/// <summary>
/// A direction or displacement in 3D space (double precision).
/// </summary>
public struct Vector3D : IEquatable<Vector3D>, IFormattable
{
    public static readonly Vector3D Zero = new Vector3D(0.0, 0.0, 0.0);
    public static readonly Vector3D One = new Vector3D(1.0, 1.0, 1.0);
    public static readonly Vector3D UnitX = new Vector3D(1.0, 0.0, 0.0);
    public static readonly Vector3D UnitY = new Vector3D(0.0, 1.0, 0.0);
    public static readonly Vector3D UnitZ = new Vector3D(0.0, 0.0, 1.0);

    public double X;
    public double Y;
    public double Z;

    public Vector3D(double x, double y, double z)
    {
        X = x;
        Y = y;
        Z = z;
    }

    /// <summary>The vector from the origin to <paramref name="point"/>.</summary>
    public Vector3D(in Point3D point) : this(point.X, point.Y, point.Z)
    {
    }

    public Vector3D(in Vector3F vector) : this(vector.X, vector.Y, vector.Z)
    {
    }

    public bool IsZero => X == 0.0 && Y == 0.0 && Z == 0.0;

    public double Dot(in Vector3D other) => X * other.X + Y * other.Y + Z * other.Z;

    public Vector3D Cross(in Vector3D other) =>
        new Vector3D(Y * other.Z - Z * other.Y, Z * other.X - X * other.Z, X * other.Y - Y * other.X);

    public double LengthSquared() => X * X + Y * Y + Z * Z;

    /// <summary>The squared Euclidean norm.</summary>
    public double Norm2() => LengthSquared();

    public double SquareMagnitude => LengthSquared();

    public double Length() => Math.Sqrt(LengthSquared());

    /// <summary>Unit vector of the same direction; a zero vector gives NaN components.</summary>
    public Vector3D Normalize() => this / Length();

    /// <summary>Angle in radians, 0..PI; rounding past +-1 in the cosine is clamped.</summary>
    public double AngleWith(in Vector3D other) =>
        AngleUtilities.ProtectedAcos(Dot(other) / Math.Sqrt(LengthSquared() * other.LengthSquared()));

    public static Vector3D operator +(Vector3D left, Vector3D right) => new Vector3D(left.X + right.X, left.Y + right.Y, left.Z + right.Z);
    public static Vector3D operator -(Vector3D left, Vector3D right) => new Vector3D(left.X - right.X, left.Y - right.Y, left.Z - right.Z);
    public static Vector3D operator -(Vector3D vector) => new Vector3D(-vector.X, -vector.Y, -vector.Z);
    public static Vector3D operator *(Vector3D vector, double factor) => new Vector3D(vector.X * factor, vector.Y * factor, vector.Z * factor);
    public static Vector3D operator *(double factor, Vector3D vector) => vector * factor;
    public static Vector3D operator /(Vector3D vector, double divisor) => new Vector3D(vector.X / divisor, vector.Y / divisor, vector.Z / divisor);
    public static bool operator ==(Vector3D left, Vector3D right) => left.Equals(right);
    public static bool operator !=(Vector3D left, Vector3D right) => !left.Equals(right);

    public static explicit operator Point3D(Vector3D vector) => new Point3D(vector.X, vector.Y, vector.Z);

    public bool Equals(Vector3D other) => X == other.X && Y == other.Y && Z == other.Z;
    public override bool Equals(object obj) => obj is Vector3D other && Equals(other);
    public override int GetHashCode() => Point3D.HashCode(X, Y, Z);

    public override string ToString() => ToString(null, CultureInfo.CurrentCulture);

    public string ToString(string format, IFormatProvider formatProvider) =>
        string.Format(formatProvider, "{0}, {1}, {2}", X.ToString(format, formatProvider), Y.ToString(format, formatProvider), Z.ToString(format, formatProvider));
}
