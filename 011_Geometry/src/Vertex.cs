using System.Collections.Generic;
using System.Linq;
using SpinFire.LinearAlgebra.Primitives;

/// <summary>
/// A mesh vertex with a settable position and optional normal, a boundary flag fixed at
/// construction, and the triangles that registered with it through MeshTriangle.
/// </summary>
internal class Vertex {
    private readonly List<MeshTriangle> _triangles;
    private readonly bool _isBoundary;
    private Point3D _position;
    private Vector3D? _normal;

    public bool IsBoundary => _isBoundary;

    public Point3D Position {
        get {
            return _position;
        }
        set {
            _position = value;
        }
    }

    public Vector3D? Normal {
        get {
            return _normal;
        }
        set {
            _normal = value;
        }
    }

    public void AddTriangle(MeshTriangle triangle)
    {
        _triangles.Add(triangle);
    }

    public List<MeshTriangle> GetTriangles()
    {
        return new List<MeshTriangle>(_triangles);
    }

    /// <summary>
    /// Collects the other corners of every triangle this vertex is in, compared by reference;
    /// triangles (v,a,b) and (v,b,c) give a, b and c in unspecified order.
    /// </summary>
    public List<Vertex> GetNeighbors()
    {
        var neighbors = new HashSet<Vertex>();
        foreach (var triangle in GetTriangles()) {
            for (int i = 0; i < 3; ++i) {
                Vertex vertex = triangle[i];
                if (vertex != this) {
                    neighbors.Add(vertex);
                }
            }
        }

        return neighbors.ToList();
    }

    /// <summary>
    /// isBoundary defaults to true, so vertices built without it count as boundary in
    /// TriangleMesh.GetBoundaryVertices.
    /// </summary>
    public Vertex(in Point3D position, bool isBoundary = true, Vector3D? normal = default)
    {
        Normal = normal;
        _triangles = new List<MeshTriangle>();
        Position = position;
        _isBoundary = isBoundary;
    }
}
