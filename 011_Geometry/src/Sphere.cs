using SpinFire.LinearAlgebra.Primitives;
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using SPMath = System.Math;

internal readonly partial struct Sphere : IFormattable, IMeasurable, IArea
{
	/// <summary>
	/// Gets the center.
	/// </summary>
	/// <value>The center.</value>
	public readonly Point3D Center;

	/// <summary>
	/// Gets the radius.
	/// </summary>
	/// <value>The radius.</value>
	public readonly double Radius;

	/// <summary>
	/// Gets the volume.
	/// </summary>
	/// <returns>Volume.</returns>
	public double Measure() => (4.0 / 3.0) * SPMath.PI * Radius * Radius * Radius;

	/// <summary>
	/// Gets the area.
	/// </summary>
	/// <value>The area.</value>
	public double Area() => 4.0 * SPMath.PI * Radius * Radius;

	/// <summary>
	/// Returns a string that represents the current element.
	/// </summary>
	/// <returns>A string that represents the current element.</returns>
	public override string ToString()
	{
		// The invariant culture makes the text the same whatever the machine's locale.
		return ToString("G", CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Returns a string that represents the current element.
	/// </summary>
	/// <param name="format">Format.</param>
	/// <returns>A string that represents the current element.</returns>
	public string ToFormattedString(string format)
	{
		return ToString(format, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Initializes a new instance.
	/// </summary>
	/// <param name="center">Center.</param>
	/// <param name="radius">Radius.</param>
	/// <summary>Centre and radius, for example "1, 2, 3; 4".</summary>
	public string ToString(string format, IFormatProvider formatProvider)
	{
		return Center.ToString(format, formatProvider) + "; " + Radius.ToString(format, formatProvider);
	}

	public Sphere(in Point3D center, double radius)
	{
		// The radius is stored as given. Radius -2 gives a Measure() of about -33.51 while Area()
		// stays about 50.27.
		this.Center = center;
		this.Radius = radius;
	}
}
