/*
 * A mesh that records added triangles in order and their distinct vertices. Links from vertex to
 * triangle are made by the MeshTriangle constructor, not here, so vertex lists can hold triangles
 * that no mesh holds. Getters return copies.
 */
using System.Collections.Generic;
using System.Linq;

internal class TriangleMesh {
    private readonly List<MeshTriangle> _triangles;
    private readonly HashSet<Vertex> _vertices;

    /// <summary>
    /// The total number of vertices in the mesh.
    /// </summary>
    public int VertexCount => _vertices.Count;

    /// <summary>
    /// b's triangle list is copied once for the Contains test, and each of a's triangles is
    /// searched linearly in it.
    /// </summary>
    public static MeshTriangle[] SharedTriangles(Vertex a, Vertex b)
    {
        return a.GetTriangles().Where(b.GetTriangles().Contains).ToArray();
    }

    /// <summary>
    /// The triangle list keeps duplicates, while the vertex set holds each vertex once.
    /// </summary>
    public void AddTriangle(MeshTriangle triangle)
    {
        _triangles.Add(triangle);

        for (int i = 0; i < 3; ++i) {
            Vertex vertex = triangle[i];
            if (_vertices.Contains(vertex) is false) {
                _vertices.Add(vertex);
            }
        }
    }

    public List<MeshTriangle> GetTriangles()
    {
        return new List<MeshTriangle>(_triangles);
    }

    public List<Vertex> GetVertices()
    {
        return new List<Vertex>(_vertices);
    }

    public List<Vertex> GetBoundaryVertices()
    {
        return _vertices.Where(e => e.IsBoundary).ToList();
    }

    public TriangleMesh()
    {
        _triangles = new List<MeshTriangle>();
        _vertices = new HashSet<Vertex>();
    }
}
