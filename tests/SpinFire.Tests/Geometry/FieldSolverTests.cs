using SpinFire.LinearAlgebra.Primitives;
using Xunit;

namespace SpinFire.Tests.Geometry
{
    public class FieldSolverTests
    {
        [Fact]
        public void InnerVertexSettlesBetweenItsFixedNeighboursPlusItsForce()
        {
            var corners = new[]
            {
                new Vertex(new Point3D(0, 0, 0)), new Vertex(new Point3D(2, 0, 0)),
                new Vertex(new Point3D(2, 2, 0)), new Vertex(new Point3D(0, 2, 0))
            };
            var center = new Vertex(new Point3D(5, 5, 5), isBoundary: false);
            var mesh = new TriangleMesh();
            for (var i = 0; i < 4; i++)
                mesh.AddTriangle(new MeshTriangle(corners[i], corners[(i + 1) % 4], center));

            var field = FieldSolver.SolveField(mesh, v => new Vector3D(0, 0, 4));

            // 4 * c - (sum of the corners) = force, so c = (1, 1, 0) + (0, 0, 1).
            var solved = field[mesh.GetVertices().IndexOf(center)];
            Assert.Equal(1.0, solved.X, 6);
            Assert.Equal(1.0, solved.Y, 6);
            Assert.Equal(1.0, solved.Z, 6);
            Assert.Equal(2.0, field[mesh.GetVertices().IndexOf(corners[2])].X, 6);
        }
    }
}
