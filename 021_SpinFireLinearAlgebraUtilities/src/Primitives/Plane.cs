using System;
using System.Globalization;

namespace SpinFire.LinearAlgebra.Primitives;

/// <summary>
/// A plane as the points p with Normal.Dot(p) + D = 0; the factories keep Normal a unit vector.
/// </summary>
public struct Plane : IEquatable<Plane>, IFormattable
{
    public Vector3D Normal;
    public double D;

    public Plane(in Vector3D normal, double d)
    {
        Normal = normal;
        D = d;
    }

    /// <summary>From the equation a*x + b*y + c*z + d = 0, scaled so that (a, b, c) has unit length.</summary>
    public static Plane FromPlanarCoefficients(double a, double b, double c, double d)
    {
        var length = Math.Sqrt(a * a + b * b + c * c);
        return new Plane(new Vector3D(a / length, b / length, c / length), d / length);
    }

    /// <summary>The plane through <paramref name="point"/> facing <paramref name="direction"/>.</summary>
    public static Plane FromDirectionPoint(in Vector3D direction, in Point3D point)
    {
        var normal = direction.Normalize();
        return new Plane(normal, -normal.Dot((Vector3D)point));
    }

    /// <summary>Signed distance: positive on the side the normal points to.</summary>
    public double DistanceTo(in Point3D point) => Normal.Dot((Vector3D)point) + D;

    /// <summary>The foot of the perpendicular from <paramref name="point"/> onto the plane.</summary>
    public Point3D Project(in Point3D point) => point - Normal * DistanceTo(point);

    public bool Equals(Plane other) => Normal == other.Normal && D == other.D;
    public override bool Equals(object obj) => obj is Plane other && Equals(other);
    public override int GetHashCode() => Normal.GetHashCode() * 397 ^ D.GetHashCode();

    public override string ToString() => ToString(null, CultureInfo.CurrentCulture);

    public string ToString(string format, IFormatProvider formatProvider) =>
        string.Format(formatProvider, "{0}; {1}", Normal.ToString(format, formatProvider), D.ToString(format, formatProvider));
}
