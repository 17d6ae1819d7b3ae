using System;
using System.Globalization;
using System.IO;

namespace SpinFire.LinearAlgebra.Primitives;

/// <summary>
/// A 4x4 matrix (double precision), row-vector convention: a point is the row (x, y, z, 1) times the matrix, so M41, M42 and M43 hold the translation.
/// </summary>
public struct Matrix4x4D : IEquatable<Matrix4x4D>, IFormattable
{
    public static readonly Matrix4x4D Identity = new Matrix4x4D(1.0, 0.0, 0.0, 0.0, 0.0, 1.0, 0.0, 0.0, 0.0, 0.0, 1.0, 0.0, 0.0, 0.0, 0.0, 1.0);

    public double M11;
    public double M12;
    public double M13;
    public double M14;
    public double M21;
    public double M22;
    public double M23;
    public double M24;
    public double M31;
    public double M32;
    public double M33;
    public double M34;
    public double M41;
    public double M42;
    public double M43;
    public double M44;

    public Matrix4x4D(double m11, double m12, double m13, double m14, double m21, double m22, double m23, double m24, double m31, double m32, double m33, double m34, double m41, double m42, double m43, double m44)
    {
        M11 = m11;
        M12 = m12;
        M13 = m13;
        M14 = m14;
        M21 = m21;
        M22 = m22;
        M23 = m23;
        M24 = m24;
        M31 = m31;
        M32 = m32;
        M33 = m33;
        M34 = m34;
        M41 = m41;
        M42 = m42;
        M43 = m43;
        M44 = m44;
    }

    /// <summary>Takes 16 values row by row: the first 4 are M11..M14.</summary>
    public Matrix4x4D(double[] values) : this(values[0], values[1], values[2], values[3], values[4], values[5], values[6], values[7], values[8], values[9], values[10], values[11], values[12], values[13], values[14], values[15])
    {
    }

    public Matrix4x4D(in Matrix4x4F m) : this(m.M11, m.M12, m.M13, m.M14, m.M21, m.M22, m.M23, m.M24, m.M31, m.M32, m.M33, m.M34, m.M41, m.M42, m.M43, m.M44)
    {
    }

    /// <summary>Transforms a point, translation included; a projective w other than 1 is divided out.</summary>
    public Point3D Transform(in Point3D p)
    {
        double x = p.X * M11 + p.Y * M21 + p.Z * M31 + M41;
        double y = p.X * M12 + p.Y * M22 + p.Z * M32 + M42;
        double z = p.X * M13 + p.Y * M23 + p.Z * M33 + M43;
        double w = p.X * M14 + p.Y * M24 + p.Z * M34 + M44;
        return w == 1.0 || w == 0.0 ? new Point3D(x, y, z) : new Point3D(x / w, y / w, z / w);
    }

    public Point3D[] Transform(Point3D[] points)
    {
        var result = new Point3D[points.Length];
        for (int i = 0; i < points.Length; i++)
            result[i] = Transform(in points[i]);
        return result;
    }

    /// <summary>Transforms a direction: the translation row does not apply.</summary>
    public Vector3D Transform(in Vector3D v) =>
        new Vector3D(v.X * M11 + v.Y * M21 + v.Z * M31,
                     v.X * M12 + v.Y * M22 + v.Z * M32,
                     v.X * M13 + v.Y * M23 + v.Z * M33);

    /// <summary>This transform followed by a move by (x, y, z).</summary>
    public Matrix4x4D Translate(double x, double y, double z) =>
        this * new Matrix4x4D(1.0, 0.0, 0.0, 0.0, 0.0, 1.0, 0.0, 0.0, 0.0, 0.0, 1.0, 0.0, x, y, z, 1.0);

    /// <summary>Reads 16 doubles row by row, as <see cref="WriteBinary"/> writes them.</summary>
    public static Matrix4x4D ReadBinary(BinaryReader reader)
    {
        var values = new double[16];
        for (int i = 0; i < values.Length; i++)
            values[i] = reader.ReadDouble();
        return new Matrix4x4D(values);
    }

    public void WriteBinary(BinaryWriter writer)
    {
        writer.Write(M11); writer.Write(M12); writer.Write(M13); writer.Write(M14);
        writer.Write(M21); writer.Write(M22); writer.Write(M23); writer.Write(M24);
        writer.Write(M31); writer.Write(M32); writer.Write(M33); writer.Write(M34);
        writer.Write(M41); writer.Write(M42); writer.Write(M43); writer.Write(M44);
    }

    public static Matrix4x4D operator *(Matrix4x4D a, Matrix4x4D b) => new Matrix4x4D(
        a.M11 * b.M11 + a.M12 * b.M21 + a.M13 * b.M31 + a.M14 * b.M41,
        a.M11 * b.M12 + a.M12 * b.M22 + a.M13 * b.M32 + a.M14 * b.M42,
        a.M11 * b.M13 + a.M12 * b.M23 + a.M13 * b.M33 + a.M14 * b.M43,
        a.M11 * b.M14 + a.M12 * b.M24 + a.M13 * b.M34 + a.M14 * b.M44,
        a.M21 * b.M11 + a.M22 * b.M21 + a.M23 * b.M31 + a.M24 * b.M41,
        a.M21 * b.M12 + a.M22 * b.M22 + a.M23 * b.M32 + a.M24 * b.M42,
        a.M21 * b.M13 + a.M22 * b.M23 + a.M23 * b.M33 + a.M24 * b.M43,
        a.M21 * b.M14 + a.M22 * b.M24 + a.M23 * b.M34 + a.M24 * b.M44,
        a.M31 * b.M11 + a.M32 * b.M21 + a.M33 * b.M31 + a.M34 * b.M41,
        a.M31 * b.M12 + a.M32 * b.M22 + a.M33 * b.M32 + a.M34 * b.M42,
        a.M31 * b.M13 + a.M32 * b.M23 + a.M33 * b.M33 + a.M34 * b.M43,
        a.M31 * b.M14 + a.M32 * b.M24 + a.M33 * b.M34 + a.M34 * b.M44,
        a.M41 * b.M11 + a.M42 * b.M21 + a.M43 * b.M31 + a.M44 * b.M41,
        a.M41 * b.M12 + a.M42 * b.M22 + a.M43 * b.M32 + a.M44 * b.M42,
        a.M41 * b.M13 + a.M42 * b.M23 + a.M43 * b.M33 + a.M44 * b.M43,
        a.M41 * b.M14 + a.M42 * b.M24 + a.M43 * b.M34 + a.M44 * b.M44);

    public static bool operator ==(Matrix4x4D left, Matrix4x4D right) => left.Equals(right);
    public static bool operator !=(Matrix4x4D left, Matrix4x4D right) => !left.Equals(right);

    public bool Equals(Matrix4x4D other) =>
        M11 == other.M11 && M12 == other.M12 && M13 == other.M13 && M14 == other.M14 &&
        M21 == other.M21 && M22 == other.M22 && M23 == other.M23 && M24 == other.M24 &&
        M31 == other.M31 && M32 == other.M32 && M33 == other.M33 && M34 == other.M34 &&
        M41 == other.M41 && M42 == other.M42 && M43 == other.M43 && M44 == other.M44;

    public override bool Equals(object obj) => obj is Matrix4x4D other && Equals(other);

    public override int GetHashCode()
    {
        unchecked
        {
            int hash = 17;
            hash = hash * 31 + M11.GetHashCode();
            hash = hash * 31 + M12.GetHashCode();
            hash = hash * 31 + M13.GetHashCode();
            hash = hash * 31 + M14.GetHashCode();
            hash = hash * 31 + M21.GetHashCode();
            hash = hash * 31 + M22.GetHashCode();
            hash = hash * 31 + M23.GetHashCode();
            hash = hash * 31 + M24.GetHashCode();
            hash = hash * 31 + M31.GetHashCode();
            hash = hash * 31 + M32.GetHashCode();
            hash = hash * 31 + M33.GetHashCode();
            hash = hash * 31 + M34.GetHashCode();
            hash = hash * 31 + M41.GetHashCode();
            hash = hash * 31 + M42.GetHashCode();
            hash = hash * 31 + M43.GetHashCode();
            hash = hash * 31 + M44.GetHashCode();
            return hash;
        }
    }

    public override string ToString() => ToString(null, CultureInfo.CurrentCulture);

    /// <summary>Rows separated by "; ", values by ", ".</summary>
    public string ToString(string format, IFormatProvider formatProvider) =>
        string.Join("; ", new[]
        {
            string.Join(", ", M11.ToString(format, formatProvider), M12.ToString(format, formatProvider), M13.ToString(format, formatProvider), M14.ToString(format, formatProvider)),
            string.Join(", ", M21.ToString(format, formatProvider), M22.ToString(format, formatProvider), M23.ToString(format, formatProvider), M24.ToString(format, formatProvider)),
            string.Join(", ", M31.ToString(format, formatProvider), M32.ToString(format, formatProvider), M33.ToString(format, formatProvider), M34.ToString(format, formatProvider)),
            string.Join(", ", M41.ToString(format, formatProvider), M42.ToString(format, formatProvider), M43.ToString(format, formatProvider), M44.ToString(format, formatProvider)),
        });
}
