using System.Linq;
using System.Threading;
using SpinFire.Graphics.Models.Analysis;
using SpinFire.LinearAlgebra.Primitives;
using Xunit;

namespace SpinFire.Tests.Graphics
{
    public class WallThicknessTests
    {
        // A slab one unit thick: the top face looks up (+Z) at z = 1, the bottom face looks down
        // at z = 0, each a quad given as one facelist entry.
        private static TrianglesSet Slab()
        {
            var points = new[]
            {
                new Point3D(0, 0, 1), new Point3D(4, 0, 1), new Point3D(4, 4, 1), new Point3D(0, 4, 1),
                new Point3D(0, 0, 0), new Point3D(0, 4, 0), new Point3D(4, 4, 0), new Point3D(4, 0, 0),
            };
            return TrianglesSetUtilities.Create(points, new[] { 4, 0, 1, 2, 3, 4, 4, 5, 6, 7 }, 0);
        }

        [Fact]
        public void RaysThroughTheWallMeasureItsThicknessUnderEveryRefinedTriangle()
        {
            var slab = Slab();
            Assert.Equal(4, slab.Triangles.Count);

            var tree = TreeSpatialPartition.Create(slab.Triangles, 1, 15);
            double nearest = double.MaxValue, farthest = 0;
            var measured = TrianglesSetUtilities.Ray(slab, tree, 1.0, 2, 0.00001, ref nearest, ref farthest, CancellationToken.None);

            // Every triangle has edges longer than 1, so each is cut into 2 x 2.
            Assert.Equal(16, measured.Triangles.Count);
            Assert.All(measured.Triangles, t => Assert.Equal(1.0, t.Distance, 6));
            Assert.Equal((1.0, 1.0), (System.Math.Round(nearest, 6), System.Math.Round(farthest, 6)));
        }

        [Fact]
        public void AnOpenSheetHitsNothingAndKeepsTheUnmeasuredDistance()
        {
            var sheet = TrianglesSetUtilities.Create(new[] { new Point3D(0, 0, 0), new Point3D(1, 0, 0), new Point3D(0, 1, 0) }, new[] { 3, 0, 1, 2 }, 3);
            double nearest = double.MaxValue, farthest = 0;
            var measured = TrianglesSetUtilities.Ray(sheet, TreeSpatialPartition.Create(sheet.Triangles, -1, 15), 10, 1, 0.00001,
                ref nearest, ref farthest, CancellationToken.None);

            Assert.Equal(3, measured.SetIndex);
            Assert.Equal(-1, measured.Triangles.Single().Distance);
            Assert.Equal(double.MaxValue, nearest);
        }
    }
}
