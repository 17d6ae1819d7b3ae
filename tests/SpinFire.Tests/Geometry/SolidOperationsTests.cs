using System.Linq;
using SpinFire.LinearAlgebra.Primitives;
using Xunit;

namespace SpinFire.Tests.Geometry
{
    public class SolidOperationsTests
    {
        // Unit cube with outward-facing triangles, moved by (dx, dy, 0).
        private static ContactPoint Cube(double dx, double dy)
        {
            var corners = Enumerable.Range(0, 8).Select(i => new Point3D((i & 1) + dx, ((i >> 1) & 1) + dy, (i >> 2) & 1));
            var faces = new[] { 0, 2, 3, 0, 3, 1, 4, 5, 7, 4, 7, 6, 0, 1, 5, 0, 5, 4, 2, 6, 7, 2, 7, 3, 0, 4, 6, 0, 6, 2, 1, 3, 7, 1, 7, 5 };
            return new ContactPoint(corners, Enumerable.Range(0, 12).SelectMany(t => new[] { 3, faces[3 * t], faces[3 * t + 1], faces[3 * t + 2] }));
        }

        private static double Volume(ContactPoint mesh) => VolumeCalculator.ComputeMeshVolume(mesh.Vertices, mesh.Faces);

        [Fact]
        public void UnionIntersectionAndDifferenceOfOverlappingCubes()
        {
            // The second cube overlaps the first in a 0.5 x 0.5 x 1 column.
            Assert.Equal(1.75, Volume(Cube(0, 0).Union(Cube(0.5, 0.5))), 9);
            Assert.Equal(0.25, Volume(Cube(0, 0).Intersection(Cube(0.5, 0.5))), 9);
            Assert.Equal(0.75, Volume(Cube(0, 0).Difference(Cube(0.5, 0.5))), 9);
        }
    }
}
