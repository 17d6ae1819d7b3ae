using SpinFire.LinearAlgebra.Primitives;
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text;

/// <summary>
/// Represents a triangle in two-dimensional space. 
/// </summary>
internal class TriangleTest : Triangle<Point2D>, IPointProvider<Point2D>, IFormattable, IArea
{
    /// <summary>
    /// The vertices are copied into locals because Centroid takes ref arguments, and properties
    /// cannot be passed by ref.
    /// </summary>
    public Point2D ComputeCenter()
    {
        Point2D first = base.First;
        Point2D second = base.Second;
        Point2D third = Third;
        return Point2D.Centroid(ref first, ref second, ref third);
    }

    /// <summary>
    /// Returns a string that represents the current element.
    /// </summary>
    /// <returns>A string that represents the current element.</returns>
    public override string ToString()
	{
		return ToString("G", CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Returns a string that represents the current element.
	/// </summary>
	/// <param name="format">Formatting parameters.</param>
	/// <returns>A string that represents the current element.</returns>
	public string ToFormattedString(string format)
	{
		return ToString(format, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Returns a string that represents the current element.
	/// </summary>
	/// <param name="format">Formatting parameters.</param>
	/// <param name="formatProvider">Formatting provider.</param>
	/// <returns>A string that represents the current element.</returns>
	public string ToString(string format, IFormatProvider? formatProvider)
	{
		var builder = new StringBuilder();
		// The group separator of the provider divides the points, so the invariant culture gives
		// "[p1, p2, p3]". Each Point2D must implement IFormattable or the cast throws.
		var numberSeparator = NumberFormatInfo.GetInstance(formatProvider).NumberGroupSeparator;
        builder.Append('[')
            .Append(First.ToString(format, formatProvider)).Append(numberSeparator).Append(' ')
            .Append(Second.ToString(format, formatProvider)).Append(numberSeparator).Append(' ')
            .Append(Third.ToString(format, formatProvider)).Append(']');

        return builder.ToString();
	}

    /// <summary>
    /// The three points are copied into the base array, so later changes to the caller's variables
    /// do not reach the triangle.
    /// </summary>
    public double Area() => Math.Abs(SignedDoubleArea(First, Second, Third)) * 0.5;

    /// <summary>True when the corners turn clockwise (negative signed area); collinear corners are neither.</summary>
    public static bool IsClockwise(in Point2D first, in Point2D second, in Point2D third) => SignedDoubleArea(first, second, third) < 0.0;

    public static bool IsCounterClockwise(in Point2D first, in Point2D second, in Point2D third) => SignedDoubleArea(first, second, third) > 0.0;

    /// <summary>True when the point lies inside the triangle or on its border, for either winding.</summary>
    public static bool Contains(in Point2D point, in Point2D first, in Point2D second, in Point2D third)
    {
        double d1 = SignedDoubleArea(point, first, second);
        double d2 = SignedDoubleArea(point, second, third);
        double d3 = SignedDoubleArea(point, third, first);
        bool hasNegative = d1 < 0.0 || d2 < 0.0 || d3 < 0.0;
        bool hasPositive = d1 > 0.0 || d2 > 0.0 || d3 > 0.0;
        return !(hasNegative && hasPositive);
    }

    private static double SignedDoubleArea(in Point2D first, in Point2D second, in Point2D third) =>
        (second.X - first.X) * (third.Y - first.Y) - (third.X - first.X) * (second.Y - first.Y);

    public TriangleTest(in Point2D first, in Point2D second, in Point2D third) : base(first, second, third)
    {

    }
}
