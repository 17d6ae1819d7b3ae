using System;
using System.Globalization;
using System.IO;

namespace SpinFire.LinearAlgebra.Primitives;

/// <summary>
/// A 3x3 matrix (double precision), row-vector convention: a point is the row (x, y, 1) times the matrix, so M31 and M32 hold the translation.
/// </summary>
public struct Matrix3x3D : IEquatable<Matrix3x3D>, IFormattable
{
    public static readonly Matrix3x3D Identity = new Matrix3x3D(1.0, 0.0, 0.0, 0.0, 1.0, 0.0, 0.0, 0.0, 1.0);

    public double M11;
    public double M12;
    public double M13;
    public double M21;
    public double M22;
    public double M23;
    public double M31;
    public double M32;
    public double M33;

    public Matrix3x3D(double m11, double m12, double m13, double m21, double m22, double m23, double m31, double m32, double m33)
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
    public Matrix3x3D(double[] values) : this(values[0], values[1], values[2], values[3], values[4], values[5], values[6], values[7], values[8])
    {
    }

    public Matrix3x3D(in Matrix3x3F m) : this(m.M11, m.M12, m.M13, m.M21, m.M22, m.M23, m.M31, m.M32, m.M33)
    {
    }

    public static Matrix3x3D operator *(Matrix3x3D a, Matrix3x3D b) => new Matrix3x3D(
        a.M11 * b.M11 + a.M12 * b.M21 + a.M13 * b.M31,
        a.M11 * b.M12 + a.M12 * b.M22 + a.M13 * b.M32,
        a.M11 * b.M13 + a.M12 * b.M23 + a.M13 * b.M33,
        a.M21 * b.M11 + a.M22 * b.M21 + a.M23 * b.M31,
        a.M21 * b.M12 + a.M22 * b.M22 + a.M23 * b.M32,
        a.M21 * b.M13 + a.M22 * b.M23 + a.M23 * b.M33,
        a.M31 * b.M11 + a.M32 * b.M21 + a.M33 * b.M31,
        a.M31 * b.M12 + a.M32 * b.M22 + a.M33 * b.M32,
        a.M31 * b.M13 + a.M32 * b.M23 + a.M33 * b.M33);

    public static bool operator ==(Matrix3x3D left, Matrix3x3D right) => left.Equals(right);
    public static bool operator !=(Matrix3x3D left, Matrix3x3D right) => !left.Equals(right);

    public bool Equals(Matrix3x3D other) =>
        M11 == other.M11 && M12 == other.M12 && M13 == other.M13 &&
        M21 == other.M21 && M22 == other.M22 && M23 == other.M23 &&
        M31 == other.M31 && M32 == other.M32 && M33 == other.M33;

    public override bool Equals(object obj) => obj is Matrix3x3D other && Equals(other);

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
