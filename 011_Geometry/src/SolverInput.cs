/*
 * Holds solver input in one of two forms: geometry arrays, or a polyhedral cell. Kind tells which
 * form was given. The other form stays at its default, so provider is null for array input and the
 * arrays in data are null for cell input.
 */
using SpinFire.LinearAlgebra.Primitives;

internal class SolverInput
{
	private readonly GeometryData data;
	private readonly PolyhedralCell provider;
	private readonly InputKind kind;

	public GeometryData Data
	{
		get
		{
			return data;
		}
	}

	public PolyhedralCell Provider
	{
		get
		{
			return provider;
		}
	}

	public InputKind Kind
	{
		get
		{
			return kind;
		}
	}

	public SolverInput(Point3D[] vertices, Vector3D[] normals, bool isClosed)
	{
		this.kind = InputKind.FromArrays;
		data = new GeometryData(vertices, normals, isClosed);
	}

	public SolverInput(PolyhedralCell provider)
	{
		this.kind = InputKind.FromCell;
		this.provider = provider;
	}

	/// <summary>
	/// Holds a vertex array with its normals and a flag that records whether the shape is closed.
	/// </summary>
	public readonly struct GeometryData
	{
		public readonly Point3D[] Vertices;
		public readonly Vector3D[] Normals;
		public readonly bool IsClosed;

		public GeometryData(Point3D[] vertices, Vector3D[] normals, bool isClosed)
		{
			this.Vertices = vertices;
			this.Normals = normals;
			this.IsClosed = isClosed;
		}
	}

	public enum InputKind
	{
		FromCell,
		FromArrays,
	}
}
