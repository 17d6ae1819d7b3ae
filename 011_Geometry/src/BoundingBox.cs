using System;
using System.Runtime.CompilerServices;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.Geometry.Primitives;

/// <summary>
/// Represents a simple axis-aligned bounding box that stores its min and max corners as double-precision points.
/// <br>It provides direct access to its min and max corners.</br>
/// </summary>
internal struct BoundingBox
{
	/// <summary>
	/// Min is set to the maximum point and max to the minimum, so any first expansion replaces both
	/// corners; extents of this value are negative.
	/// </summary>
	public static BoundingBox EmptyBounds = new BoundingBox(Point3D.Maximum, Point3D.Minumum);

	public Point3D MinCorner;
	public Point3D MaxCorner;

	/// <summary>
	/// Returns the width of the bounding box
	/// </summary>
	/// <returns>Width</returns>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public readonly double ExtentX() { return MaxCorner.X - MinCorner.X; }
	/// <summary>
	/// Returns the height of the bounding box
	/// </summary>
	/// <returns>Height</returns>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public readonly double ExtentY() { return MaxCorner.Y - MinCorner.Y; }
	/// <summary>
	/// Returns the depth of the bounding box
	/// </summary>
	/// <returns>Depth</returns>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public readonly double ExtentZ() { return MaxCorner.Z - MinCorner.Z; }
	/// <summary>
	/// Returns the mid point of the bounding box
	/// </summary>
	/// <param name="v">Mid point</param>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public readonly void GetCenter(ref SimpleVector3 v) { v.X = MinCorner.X + 0.5 * ExtentX(); v.Y = MinCorner.Y + 0.5 * ExtentY(); v.Z = MinCorner.Z + 0.5 * ExtentZ(); }

	/// <summary>
	/// Returns the squared radius and midpoint of the bounding box
	/// </summary>
	/// <param name="v">Mid point</param>
	/// <param name="res">Squared radius</param>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public readonly void GetCenterAndRadiusSquared(ref SimpleVector3 v, ref double res)
	{
		GetCenter(ref v);
		var shift = SimpleVector3.Zero;
		// shift is the vector from the min corner to the centre, half the diagonal; its dot with
		// itself is the squared radius, so a 2 by 2 by 2 box gives 3.
		SimpleVector3.Subtract(ref shift, in v, in MinCorner);
		res = SimpleVector3.Dot(shift, shift);
	}

	/// <summary>
	/// Fills the given box with the min and max points of the given bounds
	/// </summary>
	/// <param name="rect">Source bounds</param>
	/// <param name="res">Resulting box</param>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static void LoadFromPart(BoundingBox2 rect, ref BoundingBox res)
	{
		res.MinCorner.Set(rect.MinCorner.X, rect.MinCorner.Y, rect.MinCorner.Z);
		res.MaxCorner.Set(rect.MaxCorner.X, rect.MaxCorner.Y, rect.MaxCorner.Z);
	}

	/// <summary>
	/// Finds the static axis-aligned bounding box that fits the given triangle
	/// </summary>
	/// <param name="tri">Triangle</param>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void ExpandToTriangle(in SimpleTriangle tri)
	{
		// A three-vertex buffer on the stack, so expanding the box allocates nothing on the heap.
		Span<SimpleVector3> Vertices = stackalloc SimpleVector3[3];
		tri.GetVertices(ref Vertices);

		for (var i = 0; i < 3; ++i)
		{
			if (Vertices[i].X > MaxCorner.X) MaxCorner.X = Vertices[i].X;
			if (Vertices[i].Y > MaxCorner.Y) MaxCorner.Y = Vertices[i].Y;
			if (Vertices[i].Z > MaxCorner.Z) MaxCorner.Z = Vertices[i].Z;

			if (Vertices[i].X < MinCorner.X) MinCorner.X = Vertices[i].X;
			if (Vertices[i].Y < MinCorner.Y) MinCorner.Y = Vertices[i].Y;
			if (Vertices[i].Z < MinCorner.Z) MinCorner.Z = Vertices[i].Z;
		}
	}

	/// <summary>
	/// Finds the static axis-aligned bounding box that fits the given list of triangles
	/// </summary>
	/// <param name="tris">List of triangles</param>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void ExpandToTriangles(in SimpleTriangle[] tris)
	{
		// One buffer serves every triangle because GetVertices overwrites all three entries on
		// each call.
		Span<SimpleVector3> Vertices = stackalloc SimpleVector3[3];
		for (var j = 0; j < tris.Length; ++j)
		{
			tris[j].GetVertices(ref Vertices);

			for (var i = 0; i < 3; ++i)
			{
				if (Vertices[i].X > MaxCorner.X) MaxCorner.X = Vertices[i].X;
				if (Vertices[i].Y > MaxCorner.Y) MaxCorner.Y = Vertices[i].Y;
				if (Vertices[i].Z > MaxCorner.Z) MaxCorner.Z = Vertices[i].Z;

				if (Vertices[i].X < MinCorner.X) MinCorner.X = Vertices[i].X;
				if (Vertices[i].Y < MinCorner.Y) MinCorner.Y = Vertices[i].Y;
				if (Vertices[i].Z < MinCorner.Z) MinCorner.Z = Vertices[i].Z;
			}
		}
	}

	/// <summary>
	/// Manually sets the static axis-aligned bounding box with the given min and max points of the bounding box
	/// </summary>
	/// <param name="min">Min point</param>
	/// <param name="max">Max point</param>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void SetCorners(Point3D min, Point3D max)
	{
		MinCorner = min;
		MaxCorner = max;
	}

	/// <summary>
	/// Transorms the min and max points by the given transformation matrix
	/// </summary>
	/// <param name="matr">Transformation matrix</param>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void TransformBy(ref Matrix4x4D matr)
	{
		// Only the two corners are transformed, then reordered per axis; under a rotation the
		// other six corners are not taken into account, so the result need not contain the rotated
		// box.
		Point3D p0 = MinCorner;
		p0.BeTransformedBy(ref matr);

		Point3D p1 = MaxCorner;
		p1.BeTransformedBy(ref matr);

		MinCorner.Set(System.Math.Min(p0.X, p1.X), System.Math.Min(p0.Y, p1.Y), System.Math.Min(p0.Z, p1.Z));
		MaxCorner.Set(System.Math.Max(p0.X, p1.X), System.Math.Max(p0.Y, p1.Y), System.Math.Max(p0.Z, p1.Z));
	}

	/// <summary>
	/// Clears the static box by setting the min and max points to the maximum and minumim values.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void Reset()
	{
		// Same inverted state as EmptyBounds, so the next expansion starts anew.
		MinCorner = Point3D.Maximum;
		MaxCorner = Point3D.Minumum;
	}

	/// <summary>
	/// Checks whether the current box intesect the given box
	/// </summary>
	/// <param name="other">Static axis-aligned bounding box</param>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public bool Overlaps(BoundingBox other)
	{
		// Boxes count as overlapping only when they intersect by more than 1e-9 on every axis, so
		// faces that touch or lie within that tolerance do not overlap.
		double e = 1e-9;
		bool bx = (MinCorner.X < (other.MaxCorner.X - e)) && (other.MinCorner.X + e < MaxCorner.X);
		bool by = (MinCorner.Y < (other.MaxCorner.Y - e)) && (other.MinCorner.Y + e < MaxCorner.Y);
		bool bz = (MinCorner.Z < (other.MaxCorner.Z - e)) && (other.MinCorner.Z + e < MaxCorner.Z);

		return (bx && by && bz);
	}

	/// <summary>
	/// Initiates the static axis-aligned box from the double-type min and max points
	/// </summary>
	/// <param name="min">Min point</param>
	/// <param name="max">Max point</param>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public BoundingBox(Point3D min, Point3D max)
	{
		MinCorner = min;
		MaxCorner = max;
	}
}
