using System;
using System.Globalization;
using SpinFire.LinearAlgebra.Utilities;

namespace SpinFire.LinearAlgebra.Primitives;

/// <summary>
/// A direction or displacement in 3D space (single precision).
/// </summary>
public struct Vector3F : IEquatable<Vector3F>, IFormattable
{
    public float X;
    public float Y;
    public float Z;

    public Vector3F(float x, float y, float z)
    {
        X = x;
        Y = y;
        Z = z;
    }

    public Vector3F(in Vector3D vector) : this((float)vector.X, (float)vector.Y, (float)vector.Z)
    {
    }

    public bool IsZero => X == 0f && Y == 0f && Z == 0f;

    public float Dot(in Vector3F other) => X * other.X + Y * other.Y + Z * other.Z;

    public Vector3F Cross(in Vector3F other) =>
        new Vector3F(Y * other.Z - Z * other.Y, Z * other.X - X * other.Z, X * other.Y - Y * other.X);

    public float LengthSquared() => X * X + Y * Y + Z * Z;

    public float Length() => (float)Math.Sqrt(LengthSquared());

    /// <summary>Unit vector of the same direction; a zero vector gives NaN components.</summary>
    public Vector3F Normalize()
    {
        var length = Length();
        return new Vector3F(X / length, Y / length, Z / length);
    }

    /// <summary>Angle in radians, 0..PI, computed in double precision.</summary>
    public double AngleWith(in Vector3F other) => new Vector3D(this).AngleWith(new Vector3D(other));

    public static Vector3F operator +(Vector3F left, Vector3F right) => new Vector3F(left.X + right.X, left.Y + right.Y, left.Z + right.Z);
    public static Vector3F operator -(Vector3F left, Vector3F right) => new Vector3F(left.X - right.X, left.Y - right.Y, left.Z - right.Z);
    public static Vector3F operator -(Vector3F vector) => new Vector3F(-vector.X, -vector.Y, -vector.Z);
    public static Vector3F operator *(Vector3F vector, float factor) => new Vector3F(vector.X * factor, vector.Y * factor, vector.Z * factor);
    public static Vector3F operator *(float factor, Vector3F vector) => vector * factor;
    public static bool operator ==(Vector3F left, Vector3F right) => left.Equals(right);
    public static bool operator !=(Vector3F left, Vector3F right) => !left.Equals(right);

    public bool Equals(Vector3F other) => X == other.X && Y == other.Y && Z == other.Z;
    public override bool Equals(object obj) => obj is Vector3F other && Equals(other);
    public override int GetHashCode() => Point3D.HashCode(X, Y, Z);

    public override string ToString() => ToString(null, CultureInfo.CurrentCulture);

    public string ToString(string format, IFormatProvider formatProvider) =>
        string.Format(formatProvider, "{0}, {1}, {2}", X.ToString(format, formatProvider), Y.ToString(format, formatProvider), Z.ToString(format, formatProvider));
}
