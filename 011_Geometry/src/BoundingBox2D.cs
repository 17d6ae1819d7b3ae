/*
 * Holds an axis-aligned 2D box as its lower and upper corners and provides its center, area,
 * per-axis extents, point containment and its union with another box.
 */
using System;
using SpinFire.LinearAlgebra.Primitives;

internal class BoundingBox2D : IPointProvider<Point2D>, IArea, IValueSource<Vector2D>
{
	private readonly Point2D lower;

	private readonly Point2D upper;

	public Point2D Min => lower;

	public Point2D Max => upper;

	public Point2D ComputeCenter()
	{
		Point2D min = this.Min;
		Point2D max = this.Max;
		return Point2D.Midpoint(in min, in max);
	}

	public double Area()
	{
		return (Max.X - Min.X) * (Max.Y - Min.Y);
	}

	public BoundingBox2D Union(BoundingBox2D other)
	{
		// Takes the per-axis minimum of the lower corners and the maximum of the upper corners:
		// (0,0)-(1,1) with (2,-1)-(3,0) gives (0,-1)-(3,1).
		Point2D minimum = new Point2D(Math.Min(Min.X, other.Min.X), Math.Min(Min.Y, other.Min.Y));
		Point2D maximum = new Point2D(Math.Max(Max.X, other.Max.X), Math.Max(Max.Y, other.Max.Y));
		return new BoundingBox2D(in minimum, in maximum);
	}

	/// <summary>The extents: Max minus Min per axis.</summary>
	public Vector2D Evaluate() => Max - Min;

	public bool Contains(in Point2D other)
	{
		// Bounds are inclusive, so a point on an edge or a corner counts as inside.
		if (other.X >= Min.X && other.X <= Max.X && other.Y >= Min.Y)
		{
			return other.Y <= Max.Y;
		}
		return false;
	}

	public BoundingBox2D(in Point2D minimum, in Point2D maximum)
	{
		lower = minimum;
		upper = maximum;
	}
}
