using System;
using System.Globalization;
using System.IO;

namespace SpinFire.LinearAlgebra.Primitives;

/// <summary>
/// A 3x3 matrix (single precision), row-vector convention: a point is the row (x, y, 1) times the matrix, so M31 and M32 hold the translation.
/// </summary>
public struct Matrix3x3F : IEquatable<Matrix3x3F>, IFormattable
{
    public static readonly Matrix3x3F Identity = new Matrix3x3F(1f, 0f, 0f, 0f, 1f, 0f, 0f, 0f, 1f);

    public float M11;
    public float M12;
    public float M13;
    public float M21;
    public float M22;
    public float M23;
    public float M31;
    public float M32;
    public float M33;

    public Matrix3x3F(float m11, float m12, float m13, float m21, float m22, float m23, float m31, float m32, float m33)
    {
        M11 = m11;
        M12 = m12;
        M13 = m13;
        M21 = m21;
        M22 = m22;
        M23 = m23;
        M31 = m31;
        M32 = m32;
        M33 = m33;
    }

    /// <summary>Takes 9 values row by row: the first 3 are M11..M13.</summary>
    public Matrix3x3F(float[] values) : this(values[0], values[1], values[2], values[3], values[4], values[5], values[6], values[7], values[8])
    {
    }

    public static Matrix3x3F operator *(Matrix3x3F a, Matrix3x3F b) => new Matrix3x3F(
        a.M11 * b.M11 + a.M12 * b.M21 + a.M13 * b.M31,
        a.M11 * b.M12 + a.M12 * b.M22 + a.M13 * b.M32,
        a.M11 * b.M13 + a.M12 * b.M23 + a.M13 * b.M33,
        a.M21 * b.M11 + a.M22 * b.M21 + a.M23 * b.M31,
        a.M21 * b.M12 + a.M22 * b.M22 + a.M23 * b.M32,
        a.M21 * b.M13 + a.M22 * b.M23 + a.M23 * b.M33,
        a.M31 * b.M11 + a.M32 * b.M21 + a.M33 * b.M31,
        a.M31 * b.M12 + a.M32 * b.M22 + a.M33 * b.M32,
        a.M31 * b.M13 + a.M32 * b.M23 + a.M33 * b.M33);

    public static bool operator ==(Matrix3x3F left, Matrix3x3F right) => left.Equals(right);
    public static bool operator !=(Matrix3x3F left, Matrix3x3F right) => !left.Equals(right);

    public bool Equals(Matrix3x3F other) =>
        M11 == other.M11 && M12 == other.M12 && M13 == other.M13 &&
        M21 == other.M21 && M22 == other.M22 && M23 == other.M23 &&
        M31 == other.M31 && M32 == other.M32 && M33 == other.M33;

    public override bool Equals(object obj) => obj is Matrix3x3F other && Equals(other);

    public override int GetHashCode()
    {
        unchecked
        {
            int hash = 17;
            hash = hash * 31 + M11.GetHashCode();
            hash = hash * 31 + M12.GetHashCode();
            hash = hash * 31 + M13.GetHashCode();
            hash = hash * 31 + M21.GetHashCode();
            hash = hash * 31 + M22.GetHashCode();
            hash = hash * 31 + M23.GetHashCode();
            hash = hash * 31 + M31.GetHashCode();
            hash = hash * 31 + M32.GetHashCode();
            hash = hash * 31 + M33.GetHashCode();
            return hash;
        }
    }

    public override string ToString() => ToString(null, CultureInfo.CurrentCulture);

    /// <summary>Rows separated by "; ", values by ", ".</summary>
    public string ToString(string format, IFormatProvider formatProvider) =>
        string.Join("; ", new[]
        {
            string.Join(", ", M11.ToString(format, formatProvider), M12.ToString(format, formatProvider), M13.ToString(format, formatProvider)),
            string.Join(", ", M21.ToString(format, formatProvider), M22.ToString(format, formatProvider), M23.ToString(format, formatProvider)),
            string.Join(", ", M31.ToString(format, formatProvider), M32.ToString(format, formatProvider), M33.ToString(format, formatProvider)),
        });
}
