using SpinFire.LinearAlgebra.Primitives;
using SpinFire.Scripting.API.Utilities;
using SpinFire.Scripting.Interfaces;
using System.Runtime.ExceptionServices;

namespace SpinFire.Scripting.API.Geometry;

/// <summary>
/// The surface data.
/// </summary>
public sealed class Surface
{
    private readonly string _pointsText;

    /// <summary>
    /// The arrays are stored without copying or validating. What Faces indexes into is defined by
    /// the producer.
    /// </summary>
    internal Surface(Point3D[]? points, ushort[]? faces, Vector3[]? vertexNormals, string pointsText)
    {
        this._pointsText = pointsText;
        this.Points = points;
        this.Faces = faces;
        this.VertexNormals = vertexNormals;
    }

    /// <summary>
    /// Gets the surface points.
    /// </summary>
    public Point3D[]? Points { get; }

    /// <summary>
    /// Gets the surface faces.
    /// </summary>
    public ushort[]? Faces { get; }

    /// <summary>
    /// The vertex normals.
    /// </summary>
    public Vector3[]? VertexNormals { get; }

    /// <inheritdoc />
    public override string ToString()
    {
        // Only the points text is printed; faces and normals are left out.
        return $"Points=[{this._pointsText}]";
    }
}
