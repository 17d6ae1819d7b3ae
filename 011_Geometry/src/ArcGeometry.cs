/*
 * Describes a circular arc in 3D by its start and end vertices, the circle's center, normal and
 * radius, and measures it by the angle swept counter-clockwise about the normal. TryCreate fits
 * the circle through three points with CircularGeometry and keeps the first and third points as
 * the arc's ends. The static Area and arc-length helpers both rely on SweptAngle, and the instance
 * Area passes the stored fields to them.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text;
using MathNet.Numerics.LinearAlgebra;
using SpinFire.LinearAlgebra;
using SpinFire.LinearAlgebra.Primitives;

public partial class ArcGeometry : IFormattable, IPointHolder<Point3D>, IPointProvider<Point3D>, INormalHolder<Vector3D>, INormalProvider<Vector3D>
{
	private readonly Point3D vertexA;

	private readonly Point3D vertexB;

	private readonly Point3D center;

	private readonly Vector3D normal;

	private readonly double radius;

	public Point3D VertexA => vertexA;

	public Point3D VertexB => vertexB;

	public Point3D Center => center;

	public Vector3D Normal => normal;

	public double Radius => radius;

	/// <summary>
	/// Returns false with a null result when the points are nearly collinear or coincide. The
	/// second point only fixes the circle and its orientation: because the normal follows (second -
	/// first) x (third - first), the counter-clockwise sweep from first to third passes through
	/// second.
	/// </summary>
	public static bool TryCreate(in Point3D first, in Point3D second, in Point3D third, out ArcGeometry result)
	{
		if (!CircularGeometry.CircleCenterAndRadiusByThreePoints(in first, in second, in third, out CircularGeometry value))
		{
			result = null;
			return false;
		}
		ref readonly Point3D reference = ref first;
		Point3D center = value.Center;
		Vector3D normal = value.Normal;
		result = new ArcGeometry(in reference, in third, in center, in normal, value.Radius);
		return true;
	}

	Point3D IPointProvider<Point3D>.ComputeCenter()
	{
		return Center;
	}

	Vector3D INormalProvider<Vector3D>.ComputeNormal()
	{
		return Normal;
	}

	/// <summary>
	/// Area of the circular sector swept from <paramref name="from"/> to <paramref name="to"/>
	/// counter-clockwise about the normal: half of radius squared times the swept angle (0 to 2 pi).
	/// </summary>
	public static double Area(in Point3D from, in Point3D to, in Point3D center, in Vector3D normal, double radius)
	{
		// Example: radius 2 and a quarter turn (pi/2) give 0.5 * 4 * pi/2 = pi.
		return 0.5 * radius * radius * SweptAngle(in from, in to, in center, in normal);
	}

	/// <summary>
	/// Length of the circular arc from <paramref name="from"/> to <paramref name="to"/> counter-clockwise about
	/// the normal: the radius times the swept angle (0 to 2 pi).
	/// </summary>
	public static double CalculateCircularArcLength(in Point3D from, in Point3D to, in Point3D center, in Vector3D normal, double radius)
	{
		return radius * SweptAngle(in from, in to, in center, in normal);
	}

	private static double SweptAngle(in Point3D from, in Point3D to, in Point3D center, in Vector3D normal)
	{
		Vector3D start = from - center, end = to - center;
		// Atan2 of the sine part (the cross product taken along the unit normal) and the cosine
		// part (the dot product) gives the signed angle in (-pi, pi]. Normalizing the normal keeps
		// its length from scaling the sine term.
		double angle = Math.Atan2(start.Cross(end).Dot(normal.Normalize()), start.Dot(end));
		// Negative angles are lifted into [0, 2 pi). With the center at the origin, from (1,0,0),
		// to (0,-1,0) and normal +Z, atan2(-1, 0) = -pi/2 becomes 3 pi/2. Equal from and to give
		// 0, not a full turn.
		return angle < 0.0 ? angle + 2.0 * Math.PI : angle;
	}

	public double Area()
	{
		Point3D from = VertexA;
		Point3D to = VertexB;
		Point3D center = Center;
		Vector3D normal = Normal;
		return Area(in from, in to, in center, in normal, Radius);
	}

	public override string ToString()
	{
		return ToString("G", CultureInfo.InvariantCulture);
	}

	public string ToFormat(string format)
	{
		return ToString(format, CultureInfo.InvariantCulture);
	}

	public string ToString(string format, IFormatProvider provider)
	{
		StringBuilder stringBuilder = new StringBuilder();
		// The culture's number group separator also serves as the list separator, so the invariant
		// culture gives [VertexA, VertexB, Center, Normal, Radius] joined by a comma and a space.
		string numberGroupSeparator = NumberFormatInfo.GetInstance(provider).NumberGroupSeparator;
		stringBuilder.Append('[').Append(VertexA.ToString(format, provider)).Append(numberGroupSeparator)
			.Append(' ')
			.Append(VertexB.ToString(format, provider))
			.Append(numberGroupSeparator)
			.Append(' ')
			.Append(Center.ToString(format, provider))
			.Append(numberGroupSeparator)
			.Append(' ')
			.Append(Normal.ToString(format, provider))
			.Append(numberGroupSeparator)
			.Append(' ')
			.Append(Radius.ToString(format, provider))
			.Append(']');
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Stores the values as given, so Area only makes sense when the center, normal and radius
	/// match the two vertices.
	/// </summary>
	public ArcGeometry(in Point3D from, in Point3D to, in Point3D center, in Vector3D normal, double radius)
	{
		vertexA = from;
		vertexB = to;
		this.center = center;
		this.normal = normal;
		this.radius = radius;
	}
}
