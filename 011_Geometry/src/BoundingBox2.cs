/*
 * Represents an immutable axis-aligned 3D box by its minimum and maximum corners. A box can be
 * built directly, through the validating TryCreate, or from facet vertices or facet centers.
 * Volume, surface area, spans, clamping, point distance, containment, union and intersection are
 * all derived from the two corners. It also offers a slab-based ray test, transforms into a
 * bounding box or a parallelepiped, and invariant-culture formatting. TryCreate enforces min ≤ max
 * per axis, but the public constructors accept any corners.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.LinearAlgebra.Utilities;

internal partial class BoundingBox2 : IPointProvider<Point3D>, IFormattable, IMeasurable, IArea, IValueSource<Vector3D> {
	/// <summary>
	/// Expected to be no greater than maxCorner on each axis; only TryCreate checks this, so boxes
	/// built by the constructors, Union or TransformBounds rely on their inputs.
	/// </summary>
	private readonly Point3D minCorner;

	private readonly Point3D maxCorner;

	public Point3D MinCorner => this.minCorner;

	public Point3D MaxCorner => this.maxCorner;

	/// <summary>
	/// Negative when the corners are reversed on this axis; WidthX, WidthY and WidthZ compute the
	/// same values.
	/// </summary>
	public double SpanX => this.maxCorner.X - this.minCorner.X;

	public double SpanY => this.maxCorner.Y - this.minCorner.Y;

	public double SpanZ => this.maxCorner.Z - this.minCorner.Z;

	/// <summary>
	/// Equality passes, so flat or single-point boxes are valid: min (0,0,0) with max (1,0,2)
	/// succeeds. On failure the out box is null.
	/// </summary>
	public static bool TryCreate(in Point3D min, in Point3D max, out BoundingBox2 box) {
		if (min.X <= max.X && min.Y <= max.Y && min.Z <= max.Z) {
			box = new BoundingBox2(in min, in max);
			return true;
		}

		box = null;
		return false;
	}

	/// <summary>
	/// Flattens each facet into its three vertices, so two facets give a six-point array, and
	/// returns the bounds of all of them.
	/// </summary>
	public static BoundingBox2 FromTriangles(IList<Facet> facets) {
		int count = facets.Count;
		Point3D[] points = new Point3D[count * 3];
		int index = 0;
		for (int i = 0; i != count; i++) {
			Facet facet = facets[i];
			points[index++] = facet.First;
			points[index++] = facet.Second;
			points[index++] = facet.Third;
		}

		BoundsExtensions.TryGetBounds3D(points, out var bounds);
		return bounds;
	}

	/// <summary>
	/// Uses only one center per facet, so the result can be smaller than the box FromTriangles
	/// gives for the same facets.
	/// </summary>
	public static BoundingBox2 FromPoints(IList<Facet> facets) {
		int count = facets.Count;
		Point3D[] points = new Point3D[count];
		for (int i = 0; i != count; i++) {
			points[i] = facets[i].ComputeCenter();
		}

		BoundsExtensions.TryGetBounds3D(points, out var bounds);
		return bounds;
	}

	/// <summary>The extents: max corner minus min corner per axis.</summary>
	public Vector3D Evaluate() => maxCorner - minCorner;

	/// <summary>The axis (0 = X, 1 = Y, 2 = Z) along which the box is longest; X before Y before Z on a tie.</summary>
	public int LongestAxis() => SpanX >= SpanY && SpanX >= SpanZ ? 0 : SpanY >= SpanZ ? 1 : 2;

	/// <summary>Distance from the point to the nearest point of the box; 0 inside.</summary>
	public double DistanceTo(in Point3D point) => Math.Sqrt(DistanceToPointSquared(in point));

	/// <summary>Squared distance from the point to the nearest point of the box; 0 inside.</summary>
	public double DistanceToPointSquared(in Point3D point) {
		// Clamping gives the nearest box point; for a point inside, it is the point itself and the
		// distance is 0.
		Point3D nearest = Clamp(in point);
		return (point - nearest).LengthSquared();
	}

	public double WidthX() {
		return this.maxCorner.X - this.minCorner.X;
	}

	public double WidthY() {
		return this.maxCorner.Y - this.minCorner.Y;
	}

	public double WidthZ() {
		return this.maxCorner.Z - this.minCorner.Z;
	}

	/// <summary>
	/// Volume; a 2×3×4 box gives 24, and any flat box gives 0.
	/// </summary>
	public double Measure() {
		return this.WidthX() * this.WidthY() * this.WidthZ();
	}

	/// <summary>
	/// Index 0 is the min corner and index 6 the max corner; indices 0–3 trace the min-Z face and
	/// 4–7 repeat that order on the max-Z face.
	/// </summary>
	public Point3D[] GetCorners() {
		Point3D[] result = new Point3D[8] {
			new Point3D(this.minCorner.X, this.minCorner.Y, this.minCorner.Z),
			new Point3D(this.maxCorner.X, this.minCorner.Y, this.minCorner.Z),
			new Point3D(this.maxCorner.X, this.maxCorner.Y, this.minCorner.Z),
			new Point3D(this.minCorner.X, this.maxCorner.Y, this.minCorner.Z),
			new Point3D(this.minCorner.X, this.minCorner.Y, this.maxCorner.Z),
			new Point3D(this.maxCorner.X, this.minCorner.Y, this.maxCorner.Z),
			new Point3D(this.maxCorner.X, this.maxCorner.Y, this.maxCorner.Z),
			new Point3D(this.minCorner.X, this.maxCorner.Y, this.maxCorner.Z)
		};
		return result;
	}

	public Point3D ComputeCenter() {
		Point3D min = this.minCorner;
		Point3D max = this.maxCorner;
		return Point3D.Midpoint(in min, in max);
	}

	/// <summary>
	/// Takes the per-axis minimum of the mins and maximum of the maxes, giving the smallest box
	/// enclosing both.
	/// </summary>
	public BoundingBox2 Union(BoundingBox2 other) {
		Point3D min = new Point3D(Math.Min(this.minCorner.X, other.minCorner.X), Math.Min(this.minCorner.Y, other.minCorner.Y), Math.Min(this.minCorner.Z, other.minCorner.Z));
		Point3D max = new Point3D(Math.Max(this.maxCorner.X, other.maxCorner.X), Math.Max(this.maxCorner.Y, other.maxCorner.Y), Math.Max(this.maxCorner.Z, other.maxCorner.Z));
		return new BoundingBox2(in min, in max);
	}

	/// <summary>
	/// A negative amount shrinks the box; with a span of 1, amount −0.6 gives min 0.6 above max
	/// 0.4, so TryCreate fails and result is null.
	/// </summary>
	public bool Expand(double amount, out BoundingBox2 result) {
		Point3D min = new Point3D(this.minCorner.X - amount, this.minCorner.Y - amount, this.minCorner.Z - amount);
		Point3D max = new Point3D(this.maxCorner.X + amount, this.maxCorner.Y + amount, this.maxCorner.Z + amount);
		return BoundingBox2.TryCreate(in min, in max, out result);
	}

	/// <summary>
	/// Inclusive on every face, so points on the boundary count as contained.
	/// </summary>
	public bool Contains(in Point3D point) {
		if (this.minCorner.X <= point.X && point.X <= this.maxCorner.X && this.minCorner.Y <= point.Y && point.Y <= this.maxCorner.Y && this.minCorner.Z <= point.Z) {
			return point.Z <= this.maxCorner.Z;
		}

		return false;
	}

	public bool IsWithinRadius(in Point3D point, double radius) {
		// Comparing squares avoids a square root; a negative radius squares to the same value as
		// its positive counterpart.
		return this.DistanceToPointSquared(in point) <= radius * radius;
	}

	public bool ContainsShape(Fit shape) {
		return this.ContainsShapeWithin(shape, shape.GetRadius());
	}

	/// <summary>
	/// Stops at the first point farther than radius from the box; if the shape yields no points,
	/// the result is true.
	/// </summary>
	public bool ContainsShapeWithin(Fit shape, double radius) {
		foreach (Point3D point in shape.GetAllPoints()) {
			if (!this.IsWithinRadius(in point, radius)) {
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Each coordinate is clamped independently: on a box spanning 0..1 in X, x = 3 becomes 1 and x
	/// = −2 becomes 0.
	/// </summary>
	public Point3D Clamp(in Point3D point) {
		return new Point3D(Math.Min(Math.Max(this.minCorner.X, point.X), this.maxCorner.X), Math.Min(Math.Max(this.minCorner.Y, point.Y), this.maxCorner.Y), Math.Min(Math.Max(this.minCorner.Z, point.Z), this.maxCorner.Z));
	}

	/// <summary>
	/// Slab test: each axis gives an entry and exit parameter along the ray, and these intervals
	/// are intersected. With origin (−1,0.5,0.5), direction (1,0,0) and a unit box, X gives 1..2; a
	/// zero Y component makes the inverse infinite, so Y gives −∞..+∞, and the ray hits.
	/// </summary>
	public bool IntersectsRay(in Point3D origin, in Vector3D direction) {
		double originX = origin.X;
		double inverseX = 1.0 / direction.X;
		double tNear;
		double tFar;
		// Swapping the slab faces for a negative inverse keeps the near parameter below the far
		// one.
		if (inverseX >= 0.0) {
			tNear = (this.minCorner.X - originX) * inverseX;
			tFar = (this.maxCorner.X - originX) * inverseX;
		} else {
			tNear = (this.maxCorner.X - originX) * inverseX;
			tFar = (this.minCorner.X - originX) * inverseX;
		}

		SnapUtilities.ClampLowPrecision(ref tNear);
		SnapUtilities.ClampLowPrecision(ref tFar);
		double originY = origin.Y;
		double inverseY = 1.0 / direction.Y;
		double tNearY;
		double tFarY;
		if (inverseY >= 0.0) {
			tNearY = (this.minCorner.Y - originY) * inverseY;
			tFarY = (this.maxCorner.Y - originY) * inverseY;
		} else {
			tNearY = (this.maxCorner.Y - originY) * inverseY;
			tFarY = (this.minCorner.Y - originY) * inverseY;
		}

		SnapUtilities.ClampLowPrecision(ref tNearY);
		SnapUtilities.ClampLowPrecision(ref tFarY);
		// Disjoint X and Y intervals mean the ray misses the box.
		if (tNear > tFarY || tNearY > tFar) {
			return false;
		}

		if (tNearY > tNear) {
			tNear = tNearY;
		}

		if (tFarY < tFar) {
			tFar = tFarY;
		}

		double originZ = origin.Z;
		double inverseZ = 1.0 / direction.Z;
		double tNearZ;
		double tFarZ;
		if (inverseZ >= 0.0) {
			tNearZ = (this.minCorner.Z - originZ) * inverseZ;
			tFarZ = (this.maxCorner.Z - originZ) * inverseZ;
		} else {
			tNearZ = (this.maxCorner.Z - originZ) * inverseZ;
			tFarZ = (this.minCorner.Z - originZ) * inverseZ;
		}

		SnapUtilities.ClampLowPrecision(ref tNearZ);
		SnapUtilities.ClampLowPrecision(ref tFarZ);
		if (tNear > tFarZ || tNearZ > tFar) {
			return false;
		}

		// Only tFar is narrowed here because tNear is not read again.
		if (tFarZ < tFar) {
			tFar = tFarZ;
		}

		// Requires the box to lie at least partly ahead of the origin; an origin inside the box
		// counts as a hit.
		return tFar >= 0.0;
	}

	/// <summary>
	/// Surface area of the six faces; a 2×3×4 box gives 2·(6+8+12) = 52.
	/// </summary>
	public double Area() {
		double width = this.maxCorner.X - this.minCorner.X;
		double height = this.maxCorner.Y - this.minCorner.Y;
		double depth = this.maxCorner.Z - this.minCorner.Z;
		return 2.0 * (width * height + width * depth + height * depth);
	}

	/// <summary>
	/// Boxes that only touch yield a flat box and true; separated boxes fail TryCreate and leave
	/// result null.
	/// </summary>
	public bool TryIntersect(BoundingBox2 other, out BoundingBox2 result) {
		Point3D min = new Point3D(Math.Max(this.minCorner.X, other.minCorner.X), Math.Max(this.minCorner.Y, other.minCorner.Y), Math.Max(this.minCorner.Z, other.minCorner.Z));
		Point3D max = new Point3D(Math.Min(this.maxCorner.X, other.maxCorner.X), Math.Min(this.maxCorner.Y, other.maxCorner.Y), Math.Min(this.maxCorner.Z, other.maxCorner.Z));
		return BoundingBox2.TryCreate(in min, in max, out result);
	}

	public Fit TransformToParallelepiped(in Matrix4x4D transform) {
		Vector3D extents = this.Evaluate();
		// The parallelepiped is anchored at the transformed min corner, with the three box edges
		// transformed separately as its axes.
		Point3D origin = transform.Transform(in this.minCorner);
		Vector3D axisX = transform.Transform(new Vector3D(extents.X, 0.0, 0.0));
		Vector3D axisY = transform.Transform(new Vector3D(0.0, extents.Y, 0.0));
		Vector3D axisZ = transform.Transform(new Vector3D(0.0, 0.0, extents.Z));
		Matrix4x4D matrix4x4D = default(Matrix4x4D);
		return new Fit(in origin, in axisX, in axisY, in axisZ, in matrix4x4D);
	}

	/// <summary>
	/// All eight corners are mapped. The per-axis min and max reorder them when the transform flips
	/// an axis.
	/// </summary>
	public BoundingBox2 TransformBounds(in Matrix4x4D transform) {
		Point3D[] corners = this.GetCorners();
		// The first transformed corner seeds both min and max, so the loop starts at index 1.
		Point3D first = transform.Transform(in corners[0]);
		double minX = first.X, minY = first.Y, minZ = first.Z;
		double maxX = first.X, maxY = first.Y, maxZ = first.Z;
		for (int i = 1; i != corners.Length; i++) {
			Point3D second = transform.Transform(in corners[i]);
			minX = Math.Min(minX, second.X);
			minY = Math.Min(minY, second.Y);
			minZ = Math.Min(minZ, second.Z);
			maxX = Math.Max(maxX, second.X);
			maxY = Math.Max(maxY, second.Y);
			maxZ = Math.Max(maxZ, second.Z);
		}

		Point3D min = new Point3D(minX, minY, minZ);
		Point3D max = new Point3D(maxX, maxY, maxZ);
		return new BoundingBox2(in min, in max);
	}

	public bool IsWithin(Fit shape) {
		return shape.Contains(this);
	}

	public bool IsWithinDistance(Fit shape, double distance) {
		return shape.Contains(this, distance);
	}

	/// <summary>
	/// Exact floating-point comparison with no tolerance, so corners that differ by rounding are
	/// not the same.
	/// </summary>
	public bool IsSameAs(BoundingBox2 other) {
		if (this.minCorner.X == other.minCorner.X && this.minCorner.Y == other.minCorner.Y && this.minCorner.Z == other.minCorner.Z && this.maxCorner.X == other.maxCorner.X && this.maxCorner.Y == other.maxCorner.Y) {
			return this.maxCorner.Z == other.maxCorner.Z;
		}

		return false;
	}

	public BoundingBox2(in Point3D min, in Point3D max) {
		this.minCorner = min;
		this.maxCorner = max;
	}

	public override string ToString() {
		return ToString("G", CultureInfo.InvariantCulture);
	}

	public string ToFormattedString(string format) {
		return ToString(format, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Produces "[min, max]" with the provider's number group separator between the corners; under
	/// the invariant culture that separator is a comma.
	/// </summary>
	public string ToString(string format, IFormatProvider provider) {
		StringBuilder stringBuilder = new StringBuilder();
		string numberGroupSeparator = NumberFormatInfo.GetInstance(provider).NumberGroupSeparator;
		stringBuilder.Append('[').Append(minCorner.ToString(format, provider)).Append(numberGroupSeparator).Append(' ')
			.Append(maxCorner.ToString(format, provider))
			.Append(']');
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Gives a box with zero spans, so Measure and Area are 0 and Contains is true only for that
	/// point.
	/// </summary>
	public BoundingBox2(in Point3D point) : this(in point, in point) { }

	/// <summary>
	/// Pairs two arrays read by index; reads throw if an array is unassigned or the index is out of
	/// range.
	/// </summary>
	private sealed class ValueArrays {
		public double[] FirstValues;

		public double[] SecondValues;

		internal double GetFirst(int index) {
			return this.FirstValues[index];
		}

		internal double GetSecond(int index) {
			return this.SecondValues[index];
		}
	}
}
