using System.Collections.Generic;
using System.Runtime.CompilerServices;
using MathNet.Numerics.LinearAlgebra;
using SpinFire.LinearAlgebra;
using SpinFire.LinearAlgebra.Primitives;

/// <summary>
/// Converts between the primitive point and vector types and MathNet vectors of length three, with
/// components in X, Y, Z order.
/// </summary>
internal static class VectorExtensions
{
	/// <summary>
	/// Converts a primitive Point3D xyz into a MathNet vector.
	/// </summary>
	/// <param name="point">
	/// A reference to the xyz vertex.
	/// </param>
	/// <returns>
	/// A Vector[double] containing the Point3D's xyz components.
	/// </returns>
	public static Vector<double> ToVector(this in Point3D point)
	{
		// A fresh dense vector is built on each call, so changing the result never touches the
		// source point.
		Vector<double> vector = Vector<double>.Build.Dense(3);
		vector[0] = point.X;
		vector[1] = point.Y;
		vector[2] = point.Z;
		return vector;
	}

	/// <summary>
	/// Converts a primitive Vector3D ijk into a MathNet vector.
	/// </summary>
	/// <param name="direction">
	/// A reference to the ijk vertex.
	/// </param>
	/// <returns>
	/// A Vector[double] containing the Vector3D's ijk components.
	/// </returns>
	public static Vector<double> ToVector(this in Vector3D direction)
	{
		// Vectors and points share the same three-slot layout, so either can round-trip through
		// ToPoint3D or ToVector3D.
		Vector<double> vector = Vector<double>.Build.Dense(3);
		vector[0] = direction.X;
		vector[1] = direction.Y;
		vector[2] = direction.Z;
		return vector;
	}

	/// <summary>
	/// Converts a sequence of Points in xyz into a sequence of MathNet wrapped primitive points.
	/// </summary>
	/// <param name="points">
	/// The sequence of xyz points.
	/// </param>
	/// <returns>
	/// A sequence of MathNet wrapped primitive xyz points.
	/// </returns>
	public static Vector<double>[] ToVectorArray(this IList<Point3D> points)
	{
		// The output has one entry per input point in the same order, and an empty list gives an
		// empty array.
		Vector<double>[] array = new Vector<double>[points.Count];
		for (int i = 0; i < points.Count; i++)
		{
			Point3D point = points[i];
			array[i] = ToVector(in point);
		}
		return array;
	}

	/// <summary>
	/// Converts a MathNet vector into a physical SpinFire.LinearAlgebra.Primitives.Point3D.
	/// </summary>
	/// <param name="vector">
	/// A vector containing xyz components.
	/// </param>
	/// <returns>
	/// A physical SpinFire.LinearAlgebra.Primitives.Point3D consisting of the Vector's xyz components.
	/// </returns>
	public static Point3D ToPoint3D(this Vector<double> vector)
	{
		// Only indices 0 to 2 are read, so extra components are ignored and a shorter vector
		// throws.
		return new Point3D(vector[0], vector[1], vector[2]);
	}

	/// <summary>
	/// Converts a MathNet vector into a physical SpinFire.LinearAlgebra.Primitives.Vector3D.
	/// </summary>
	/// <param name="vector">
	/// A vector containing ijk components.
	/// </param>
	/// <returns>
	/// A physical SpinFire.LinearAlgebra.Primitives.Vector3D consisting of the Vector's ijk components.
	/// </returns>
	public static Vector3D ToVector3D(this Vector<double> vector)
	{
		return new Vector3D(vector[0], vector[1], vector[2]);
	}
}
