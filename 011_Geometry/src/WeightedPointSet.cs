/*
 * Treats a ContactPoint's vertices and faces as a mesh and gets its volume and centroid from
 * VolumeCalculator.
 */
using System.Collections.Generic;
using System.Linq;
using SpinFire.LinearAlgebra.Primitives;

internal class WeightedPointSet : ContactPoint, IPointProvider<Point3D>, IMeasurable
{
	public Point3D ComputeCenter()
	{
		// The success flag and the radius are discarded, so a failed computation returns whatever
		// center the out value holds.
		TryGetCentroid(out var center, out var _);
		return center;
	}

	public double Measure()
	{
		return VolumeCalculator.ComputeMeshVolume(Vertices, Faces);
	}

	public bool TryGetCentroid(out Point3D center, out double radius)
	{
		return VolumeCalculator.TryComputeCentroid(Vertices, Faces, out center, out radius);
	}

	public WeightedPointSet(ContactPoint other)
		: base(other)
	{
	}

	public WeightedPointSet(IEnumerable<Point3D> vertices, IEnumerable<int> faces)
		: base(vertices, faces)
	{
	}

	public WeightedPointSet(IList<ContactPoint> parts)
		: base(parts.ToList())
	{
	}

	/// <summary>
	/// Both list constructors pass the base a new List of the parts as ContactPoint.
	/// </summary>
	public WeightedPointSet(IList<WeightedPointSet> parts)
		: base(parts.Cast<ContactPoint>().ToList())
	{
	}
}
