using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text;
using MathNet.Numerics.LinearAlgebra;
using SpinFire.LinearAlgebra;
using SpinFire.LinearAlgebra.Primitives;

/// <summary>
/// A circle in space, stored as its center, plane normal and radius.
/// </summary>
public class CircularGeometry : IFormattable, IArea, IPointHolder<Point3D>, IPointProvider<Point3D>, INormalHolder<Vector3D>, INormalProvider<Vector3D>
{
	public const double Tolerance = 1E-09;

	/// <summary>
	/// This is Tolerance squared, (1e-9)^2, for use where squared lengths are compared without a
	/// square root.
	/// </summary>
	public const double SquaredTolerance = 1E-18;

	private readonly Point3D center;

	private readonly Vector3D normal;

	private readonly double radius;

	public Point3D Center => center;

	public Vector3D Normal => normal;

	public double Radius => radius;

	/// <summary>
	/// Converts a circle's radius value to circumference (pi * 2r).
	/// </summary>
	/// <param name="radius">The circle's radius value.</param>
	/// <returns>The circle circumference, defined by 2 * pi * `radius`,</returns>
	public static double CircumferenceOf(double radius)
	{
		// For example, radius 1 gives about 6.2832.
		return radius * (2 * Math.PI);
	}

	Point3D IPointProvider<Point3D>.ComputeCenter()
	{
		return Center;
	}

	Vector3D INormalProvider<Vector3D>.ComputeNormal()
	{
		return Normal;
	}

	public double Area()
	{
		// For example, radius 2 gives 4π, about 12.566.
		return Math.PI * Radius * Radius;
	}

	/// <summary>
	/// Gets the circumference value of the circle, which is equal to 2 times pi * `radius`.
	/// </summary>
	public double Circumference()
	{
		return CircumferenceOf(Radius);
	}

	public override string ToString()
	{
		// Invariant culture and "G" keep the text the same on every machine locale.
		return ToString("G", CultureInfo.InvariantCulture);
	}

	public string ToFormat(string format)
	{
		return ToString(format, CultureInfo.InvariantCulture);
	}

	public string ToString(string format, IFormatProvider provider)
	{
		StringBuilder stringBuilder = new StringBuilder();
		// The culture's group separator is used between fields, so invariant output reads
		// "[center, normal, radius]".
		string numberGroupSeparator = NumberFormatInfo.GetInstance(provider).NumberGroupSeparator;
		stringBuilder.Append('[').Append(Center.ToString(format, provider)).Append(numberGroupSeparator)
			.Append(' ')
			.Append(Normal.ToString(format, provider))
			.Append(numberGroupSeparator)
			.Append(' ')
			.Append(Radius.ToString(format, provider))
			.Append(']');
		return stringBuilder.ToString();
	}

	/// <summary>
	/// The circle through three points, its normal along (second - first) x (third - first).
	/// False when the points are (nearly) collinear or coincide.
	/// </summary>
	public static bool CircleCenterAndRadiusByThreePoints(in Point3D first, in Point3D second, in Point3D third, out CircularGeometry circle)
	{
		Vector3D a = first - third, b = second - third;
		Vector3D axb = a.Cross(b);
		double lengthSquared = axb.LengthSquared();
		if (lengthSquared < SquaredTolerance)
		{
			circle = null;
			return false;
		}

		Vector3D offset = (b * a.LengthSquared() - a * b.LengthSquared()).Cross(axb) / (2.0 * lengthSquared);
		Point3D center = third + offset;
		circle = new CircularGeometry(in center, (second - first).Cross(third - first).Normalize(), offset.Length());
		return true;
	}

	public CircularGeometry(in Point3D center, in Vector3D normal, double radius)
	{
		this.center = center;
		this.normal = normal;
		this.radius = radius;
	}
}
