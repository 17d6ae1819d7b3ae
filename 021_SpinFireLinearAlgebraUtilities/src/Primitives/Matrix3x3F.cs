using System;

namespace SpinFire.LinearAlgebra.Primitives;

/// <summary>
/// A 3x3 matrix (single precision), row-vector convention: a point is the row (x, y, 1) times the matrix, so M31 and M32 hold the translation.
/// Its arithmetic and comparison are <see cref="Matrix3x3D"/>'s.
/// </summary>
public struct Matrix3x3F : IEquatable<Matrix3x3F>
{
    public static readonly Matrix3x3F Identity = new Matrix3x3F(Matrix3x3D.Identity);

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

    public Matrix3x3F(in Matrix3x3D m) : this((float)m.M11, (float)m.M12, (float)m.M13, (float)m.M21, (float)m.M22, (float)m.M23, (float)m.M31, (float)m.M32, (float)m.M33)
    {
    }

    public static Matrix3x3F operator *(Matrix3x3F a, Matrix3x3F b) => new Matrix3x3F(new Matrix3x3D(a) * new Matrix3x3D(b));

    public static bool operator ==(Matrix3x3F left, Matrix3x3F right) => left.Equals(right);
    public static bool operator !=(Matrix3x3F left, Matrix3x3F right) => !left.Equals(right);

    public bool Equals(Matrix3x3F other) => new Matrix3x3D(this).Equals(new Matrix3x3D(other));

    public override bool Equals(object obj) => obj is Matrix3x3F other && Equals(other);

    public override int GetHashCode() => new Matrix3x3D(this).GetHashCode();
}
