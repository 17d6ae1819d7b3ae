using System;

namespace SpinFire.LinearAlgebra.Primitives;

/// <summary>
/// A 4x4 matrix (single precision), row-vector convention: a point is the row (x, y, z, 1) times the matrix, so M41, M42 and M43 hold the translation.
/// Its arithmetic and comparison are <see cref="Matrix4x4D"/>'s.
/// </summary>
public struct Matrix4x4F : IEquatable<Matrix4x4F>
{
    public static readonly Matrix4x4F Identity = new Matrix4x4F(Matrix4x4D.Identity);

    public float M11;
    public float M12;
    public float M13;
    public float M14;
    public float M21;
    public float M22;
    public float M23;
    public float M24;
    public float M31;
    public float M32;
    public float M33;
    public float M34;
    public float M41;
    public float M42;
    public float M43;
    public float M44;

    public Matrix4x4F(float m11, float m12, float m13, float m14, float m21, float m22, float m23, float m24, float m31, float m32, float m33, float m34, float m41, float m42, float m43, float m44)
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
    public Matrix4x4F(float[] values) : this(values[0], values[1], values[2], values[3], values[4], values[5], values[6], values[7], values[8], values[9], values[10], values[11], values[12], values[13], values[14], values[15])
    {
    }

    public Matrix4x4F(in Matrix4x4D m) : this((float)m.M11, (float)m.M12, (float)m.M13, (float)m.M14, (float)m.M21, (float)m.M22, (float)m.M23, (float)m.M24,
        (float)m.M31, (float)m.M32, (float)m.M33, (float)m.M34, (float)m.M41, (float)m.M42, (float)m.M43, (float)m.M44)
    {
    }

    /// <summary>The 16 values row by row, M11 first and M44 last.</summary>
    public float[] Elements => new[] { M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, M41, M42, M43, M44 };

    public static Matrix4x4F operator *(Matrix4x4F a, Matrix4x4F b) => new Matrix4x4F(new Matrix4x4D(a) * new Matrix4x4D(b));

    public static bool operator ==(Matrix4x4F left, Matrix4x4F right) => left.Equals(right);
    public static bool operator !=(Matrix4x4F left, Matrix4x4F right) => !left.Equals(right);

    public bool Equals(Matrix4x4F other) => new Matrix4x4D(this).Equals(new Matrix4x4D(other));

    public override bool Equals(object obj) => obj is Matrix4x4F other && Equals(other);

    public override int GetHashCode() => new Matrix4x4D(this).GetHashCode();
}
