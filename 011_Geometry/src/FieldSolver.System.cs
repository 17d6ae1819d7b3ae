using System;
using System.Collections.Generic;
using System.Linq;
using MathNet.Numerics.LinearAlgebra.Double;
using SpinFire.LinearAlgebra.Primitives;

internal static partial class FieldSolver
{
    /// <summary>
    /// The membrane system of the mesh, three unknowns (x, y, z) per vertex in GetVertices order:
    /// an inner vertex balances its neighbours (degree times its value minus theirs equals its
    /// force); a boundary vertex is held at its current estimate, or at its position without one.
    /// </summary>
    private static void getSystemEquations(TriangleMesh mesh, Func<Vertex, Vector3D> getForce, out SparseMatrix K, out DenseVector systemRhs,
        Func<Vertex, Vector3D> getCurrentEstimate = null)
    {
        List<Vertex> vertices = mesh.GetVertices();
        var index = new Dictionary<Vertex, int>();
        for (int i = 0; i < vertices.Count; i++)
            index[vertices[i]] = i;

        K = new SparseMatrix(3 * vertices.Count, 3 * vertices.Count);
        systemRhs = new DenseVector(3 * vertices.Count);
        for (int i = 0; i < vertices.Count; i++)
        {
            Vertex vertex = vertices[i];
            List<Vertex> neighbours = vertex.GetNeighbors().Where(index.ContainsKey).ToList();
            Vector3D right;
            double diagonal = 1.0;
            if (vertex.IsBoundary || neighbours.Count == 0)
            {
                right = getCurrentEstimate != null ? getCurrentEstimate(vertex) : (Vector3D)vertex.Position;
            }
            else
            {
                right = getForce(vertex);
                diagonal = neighbours.Count;
                foreach (var neighbour in neighbours)
                {
                    for (int c = 0; c < 3; c++)
                        K[3 * i + c, 3 * index[neighbour] + c] -= 1.0;
                }
            }

            for (int c = 0; c < 3; c++)
                K[3 * i + c, 3 * i + c] = diagonal;
            systemRhs[3 * i] = right.X;
            systemRhs[3 * i + 1] = right.Y;
            systemRhs[3 * i + 2] = right.Z;
        }
    }
}
