using System;
using System.Globalization;
using System.IO;
using SpinFire.LinearAlgebra.Utilities;

namespace SpinFire.LinearAlgebra.Primitives;

/// <summary>
/// A point in 3D space (double precision). A value type: copies are independent.
/// </summary>
public struct Point3D : IEquatable<Point3D>, IFormattable
{
    public static readonly Point3D Origin = new Point3D(0.0, 0.0, 0.0);
    public static readonly Point3D Maximum = new Point3D(double.MaxValue, double.MaxValue, double.MaxValue);
    public static readonly Point3D Minumum = new Point3D(double.MinValue, double.MinValue, double.MinValue);

    public double X;
    public double Y;
    public double Z;

    public Point3D(double x, double y, double z)
    {
        X = x;
        Y = y;
        Z = z;
    }

    public Point3D(in Point3D point) : this(point.X, point.Y, point.Z)
    {
    }

    public Point3D(in Point3F point) : this(point.X, point.Y, point.Z)
    {
    }

    /// <summary>The coordinate on axis 0 (X), 1 (Y) or 2 (Z).</summary>
    public double this[int axis] => axis switch
    {
        0 => X,
        1 => Y,
        2 => Z,
        _ => throw new ArgumentOutOfRangeException(nameof(axis))
    };

    public void Set(double x, double y, double z)
    {
        X = x;
        Y = y;
        Z = z;
    }

    /// <summary>Applies the transform to this point in place.</summary>
    public void BeTransformedBy(in Matrix4x4D matrix) => this = matrix.Transform(in this);

    public Point3D Add(in Vector3D vector) => new Point3D(X + vector.X, Y + vector.Y, Z + vector.Z);

    public double DistanceTo(in Point3D other) => (other - this).Length();

    public double DistanceSquaredTo(in Point3D other) => (other - this).LengthSquared();

    /// <summary>Unit vector pointing from this point to <paramref name="other"/>.</summary>
    public Vector3D DirectionTo(in Point3D other) => (other - this).Normalize();

    public static Point3D Midpoint(in Point3D first, in Point3D second) =>
        new Point3D((first.X + second.X) * 0.5, (first.Y + second.Y) * 0.5, (first.Z + second.Z) * 0.5);

    /// <summary>Angle in radians at <paramref name="vertex"/> between the rays to the other two points.</summary>
    public static double AngleBetweenThreePoints(in Point3D first, in Point3D vertex, in Point3D third) =>
        (first - vertex).AngleWith(third - vertex);

    /// <summary>
    /// Unit normal of the plane through <paramref name="center"/> and the given points, summed over
    /// consecutive pairs (Newell style), so noisy points average out. Zero when the points are collinear.
    /// </summary>
    public static Vector3D CalculateNormal(in Point3D center, Point3D[] points)
    {
        var sum = Vector3D.Zero;
        for (int i = 0; i + 1 < points.Length; i++)
            sum += (points[i] - center).Cross(points[i + 1] - center);
        if (points.Length > 2)
            sum += (points[points.Length - 1] - center).Cross(points[0] - center);
        return sum.IsZero ? Vector3D.Zero : sum.Normalize();
    }

    /// <summary>Parses "x, y, z" (invariant culture; brackets and ';' also accepted).</summary>
    public static Point3D Parse(string text)
    {
        var parts = text.Trim('(', ')', '[', ']', ' ').Split(new[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length != 3) throw new FormatException($"'{text}' is not a 3D point.");
        return new Point3D(double.Parse(parts[0], CultureInfo.InvariantCulture),
                           double.Parse(parts[1], CultureInfo.InvariantCulture),
                           double.Parse(parts[2], CultureInfo.InvariantCulture));
    }

    public static Point3D ReadBinary(BinaryReader reader) => new Point3D(reader.ReadDouble(), reader.ReadDouble(), reader.ReadDouble());

    public void WriteBinary(BinaryWriter writer)
    {
        writer.Write(X);
        writer.Write(Y);
        writer.Write(Z);
    }

    public static Vector3D operator -(Point3D left, Point3D right) => new Vector3D(left.X - right.X, left.Y - right.Y, left.Z - right.Z);
    public static Point3D operator +(Point3D point, Vector3D vector) => new Point3D(point.X + vector.X, point.Y + vector.Y, point.Z + vector.Z);
    public static Point3D operator -(Point3D point, Vector3D vector) => new Point3D(point.X - vector.X, point.Y - vector.Y, point.Z - vector.Z);
    public static bool operator ==(Point3D left, Point3D right) => left.Equals(right);
    public static bool operator !=(Point3D left, Point3D right) => !left.Equals(right);

    public static explicit operator Vector3D(Point3D point) => new Vector3D(point.X, point.Y, point.Z);

    public bool Equals(Point3D other) => X == other.X && Y == other.Y && Z == other.Z;
    public override bool Equals(object obj) => obj is Point3D other && Equals(other);
    public override int GetHashCode() => HashCode(X, Y, Z);

    internal static int HashCode(double x, double y, double z)
    {
        unchecked
        {
            int hash = x.GetHashCode();
            hash = hash * 397 ^ y.GetHashCode();
            return hash * 397 ^ z.GetHashCode();
        }
    }

    public override string ToString() => ToString(null, CultureInfo.CurrentCulture);

    public string ToString(string format, IFormatProvider formatProvider) =>
        string.Format(formatProvider, "{0}, {1}, {2}", X.ToString(format, formatProvider), Y.ToString(format, formatProvider), Z.ToString(format, formatProvider));
}
