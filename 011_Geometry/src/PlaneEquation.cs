/*
 * Holds a plane as NormalX·x + NormalY·y + NormalZ·z + Offset = 0 in public, mutable fields. The
 * static factories and the constructors differ in whether they normalize the normal. GetBasis
 * derives two in-plane axes from the normal. ProjectPoints and ToLocalCoordinates turn 3D points
 * into 2D coordinates on those axes, and LiftPoint and LiftPoints map 2D coordinates back onto the
 * plane. DistanceTo and IsNear evaluate the plane equation at a point, and the ToString overloads
 * print the normal and offset in brackets.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using SpinFire.LinearAlgebra.Primitives;

internal partial class PlaneEquation : IFormattable, INormalProvider<Vector3D>
{
    private const double Epsilon = 1E-12;
    private const double EpsilonSquared = 1E-24;
    private const double Tolerance = 0.001;
    public double NormalX;
    public double NormalY;
    public double NormalZ;
    public double Offset;

    /// <summary>
    /// Has a zero normal, so IsValid returns false for it.
    /// </summary>
    public static PlaneEquation ZeroPlane
    {
        get { return new PlaneEquation(0.0, 0.0, 0.0, 0.0); }
    }

    public static PlaneEquation PlaneX
    {
        get { return new PlaneEquation(1.0, 0.0, 0.0, 0.0); }
    }

    public static PlaneEquation PlaneY
    {
        get { return new PlaneEquation(0.0, 1.0, 0.0, 0.0); }
    }

    public static PlaneEquation PlaneZ
    {
        get { return new PlaneEquation(0.0, 0.0, 1.0, 0.0); }
    }

    /// <summary>
    /// Keeps the normal as given, without normalizing it, and sets Offset so the point satisfies
    /// the equation: normal (0, 0, 1) and point (0, 0, 3) give Offset -3.
    /// </summary>
    public static PlaneEquation FromNormalAndPoint(in Vector3D normal, in Point3D point)
    {
        return new PlaneEquation(normal.X, normal.Y, normal.Z, -(normal.X * point.X + normal.Y * point.Y + normal.Z * point.Z));
    }

    public static PlaneEquation Create(double normalX, double normalY, double normalZ, double offset)
    {
        return new PlaneEquation(normalX, normalY, normalZ, offset);
    }

    public static PlaneEquation FromNormalThroughPoint(in Vector3D normal, in Point3D point)
    {
        return new PlaneEquation(normal.X, normal.Y, normal.Z, -(normal.X * point.X + normal.Y * point.Y + normal.Z * point.Z));
    }

    /// <summary>
    /// Overwrites the fields of an existing instance instead of allocating one, so plane must refer
    /// to an object.
    /// </summary>
    public static void SetFromNormalAndPoint(in Vector3D normal, in Point3D point, ref PlaneEquation plane)
    {
        plane.NormalX = normal.X;
        plane.NormalY = normal.Y;
        plane.NormalZ = normal.Z;
        plane.Offset = -(normal.X * point.X + normal.Y * point.Y + normal.Z * point.Z);
    }

    /// <summary>
    /// Rejects a zero normal and any NaN or infinite component, offset included; it does not check
    /// that the normal has unit length.
    /// </summary>
    public bool IsValid()
    {
        if (this.NormalX == 0.0 && this.NormalY == 0.0 && this.NormalZ == 0.0)
            return false;
        if (double.IsNaN(this.NormalX) || double.IsNaN(this.NormalY) || (double.IsNaN(this.NormalZ) || double.IsNaN(this.Offset)) || double.IsInfinity(this.NormalX) || double.IsInfinity(this.NormalY))
            return false;
        return !double.IsInfinity(this.NormalZ) && !double.IsInfinity(this.Offset);
    }

    /// <summary>
    /// Describes the same point set with the normal reversed, so DistanceTo returns the same
    /// values.
    /// </summary>
    public PlaneEquation Negated()
    {
        return new PlaneEquation(-this.NormalX, -this.NormalY, -this.NormalZ, -this.Offset);
    }

    public Vector3D ComputeNormal()
    {
        return new Vector3D(NormalX, NormalY, NormalZ);
    }

    /// <summary>
    /// The helper axis is UnitY when |NormalX| exceeds |NormalY| and UnitX otherwise, so the normal
    /// leans less toward it and the cross product stays away from zero. For PlaneZ the choice is
    /// UnitX, first becomes (0, 1, 0) and second becomes (-1, 0, 0). Second is a unit vector only
    /// when the normal is.
    /// </summary>
    public void GetBasis(out Vector3D first, out Vector3D second)
    {
        Vector3D normal = new Vector3D(NormalX, NormalY, NormalZ);
        Vector3D axis = Math.Abs(NormalX) > Math.Abs(NormalY) ? Vector3D.UnitY : Vector3D.UnitX;
        first = normal.Cross(ref axis).Normalize();
        second = normal.Cross(ref first);
    }

    /// <summary>
    /// Lazy iterator: GetBasis runs at the first MoveNext. Each point is reduced to its dot
    /// products with the two axes, which drops its component along the normal and, with it, the
    /// offset.
    /// </summary>
    public IEnumerable<Point2D> ProjectPoints(IEnumerable<Point3D> points)
    {
        Vector3D first;
        Vector3D second;
        GetBasis(out first, out second);
        using (IEnumerator<Point3D> enumerator = points.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                Point3D point = enumerator.Current;
                Vector3D position = new Vector3D(in point);
                yield return new Point2D(first.Dot(ref position), second.Dot(ref position));
            }
        }
    }

    /// <summary>
    /// Same mapping as ProjectPoints for a single point; with PlaneZ, (3, 4, 7) becomes (4, -3).
    /// </summary>
    public Point2D ToLocalCoordinates(in Point3D point)
    {
        Vector3D first;
        Vector3D second;
        GetBasis(out first, out second);
        Vector3D position = new Vector3D(in point);
        return new Point2D(first.Dot(ref position), second.Dot(ref position));
    }

    /// <summary>The plane point with the given in-plane coordinates (the inverse of ProjectPoints for a unit normal).</summary>
    public Point3D LiftPoint(in Point2D point)
    {
        GetBasis(out Vector3D first, out Vector3D second);
        // When the normal is unit, -Offset times the normal is the plane point nearest the origin,
        // and the in-plane offsets are added from there.
        return (Point3D)(-Offset * ComputeNormal()) + point.X * first + point.Y * second;
    }

    /// <summary>
    /// Lazy like ProjectPoints; the basis is computed once per enumeration, while the normal is
    /// rebuilt for every point.
    /// </summary>
    public IEnumerable<Point3D> LiftPoints(IEnumerable<Point2D> points)
    {
        Vector3D first;
        Vector3D second;
        GetBasis(out first, out second);
        using (IEnumerator<Point2D> enumerator = points.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                Point2D point = enumerator.Current;
                yield return (Point3D)(-Offset * ComputeNormal()) + point.X * first + point.Y * second;
            }
        }
    }

    /// <summary>
    /// The absolute value of the plane equation at the point. This is the Euclidean distance only
    /// for a unit normal and is otherwise scaled by the normal's length. PlaneZ and (1, 2, 5) give
    /// 5.
    /// </summary>
    public double DistanceTo(in Point3D point)
    {
        return Math.Abs(NormalX * point.X + NormalY * point.Y + NormalZ * point.Z + Offset);
    }

    /// <summary>
    /// The comparison is strict, so a point at exactly the tolerance distance is not near.
    /// </summary>
    public bool IsNear(in Point3D point, double tolerance)
    {
        return this.DistanceTo(in point) < tolerance;
    }

    public override string ToString()
    {
        return ToString("G", CultureInfo.InvariantCulture);
    }

    public string FormatWith(string format)
    {
        return ToString(format, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The separator is the provider's NumberGroupSeparator plus a space, so the invariant culture
    /// yields "[normal, offset]", with the normal formatted by Vector3D.
    /// </summary>
    public string ToString(string format, IFormatProvider formatProvider)
    {
        var stringBuilder = new System.Text.StringBuilder();
        var numberGroupSeparator = NumberFormatInfo.GetInstance(formatProvider).NumberGroupSeparator;
        Vector3D normal = new Vector3D(NormalX, NormalY, NormalZ);
        stringBuilder.Append('[').Append(normal.ToString(format, formatProvider)).Append(numberGroupSeparator).Append(' ')
            .Append(Offset.ToString(format, formatProvider)).Append(']');
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Stores the four values unchanged; every static factory goes through here.
    /// </summary>
    private PlaneEquation(double normalX, double normalY, double normalZ, double offset)
    {
        this.NormalX = normalX;
        this.NormalY = normalY;
        this.NormalZ = normalZ;
        this.Offset = offset;
    }

    public PlaneEquation(PlaneEquation other)
    {
        this.NormalX = other.NormalX;
        this.NormalY = other.NormalY;
        this.NormalZ = other.NormalZ;
        this.Offset = other.Offset;
    }

    /// <summary>
    /// Scales the normal to unit length before computing Offset, so DistanceTo gives true
    /// distances. A zero-length normal makes the inverse infinite and the components NaN, which
    /// IsValid then rejects.
    /// </summary>
    public PlaneEquation(in Vector3D normal, in Point3D point)
    {
        double inverseLength = 1.0 / normal.Length();
        this.NormalX = normal.X * inverseLength;
        this.NormalY = normal.Y * inverseLength;
        this.NormalZ = normal.Z * inverseLength;
        this.Offset = -(this.NormalX * point.X + this.NormalY * point.Y + this.NormalZ * point.Z);
    }
}
