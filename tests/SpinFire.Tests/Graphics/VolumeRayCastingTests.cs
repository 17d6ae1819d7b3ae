using System.Collections.Generic;
using HPS;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.AxisAlignedBoundingBoxTree;
using SpinFire.Graphics.Utilities;
using Xunit;

namespace SpinFire.Tests.Graphics
{
    public class VolumeRayCastingTests
    {
        private static readonly Point[] CubeCorners =
        {
            new Point(0, 0, 0), new Point(2, 0, 0), new Point(2, 2, 0), new Point(0, 2, 0),
            new Point(0, 0, 2), new Point(2, 0, 2), new Point(2, 2, 2), new Point(0, 2, 2),
        };

        // Six quads of a 2 x 2 x 2 cube; the last one is the top.
        private static readonly int[] CubeFaces =
        {
            4, 0, 3, 2, 1, 4, 0, 1, 5, 4, 4, 1, 2, 6, 5, 4, 2, 3, 7, 6, 4, 3, 0, 4, 7, 4, 4, 5, 6, 7,
        };

        [Fact]
        public void AClosedShellGetsItsVolumeAndCentreFromTheRays()
        {
            double volume = 0;
            var center = new Point(0, 0, 0);

            Assert.True(VolumeUtilities.TryRayCasting(CubeCorners, CubeFaces, ref volume, ref center));
            Assert.Equal(8, volume, 6);
            Assert.Equal(1, center.x, 3);
            Assert.Equal(1, center.z, 3);
        }

        [Fact]
        public void AnOpenShellKeepsTheVolumeItWasGiven()
        {
            double volume = 5;
            var center = new Point(9, 9, 9);
            var withoutTop = new int[CubeFaces.Length - 5];
            System.Array.Copy(CubeFaces, withoutTop, withoutTop.Length);

            Assert.False(VolumeUtilities.TryRayCasting(CubeCorners, withoutTop, ref volume, ref center));
            Assert.Equal(5, volume);
            Assert.Equal(9, center.x);
        }

        [Fact]
        public void APolygonSearchEndsAtTheFirstLoopThatCloses()
        {
            // From A-B two loops close back to A: through C and through D.
            Point a = new Point(0, 0, 0), b = new Point(1, 0, 0), c = new Point(1, 1, 0), d = new Point(1, -1, 0);
            var path = new List<Point> { a, b };
            var edges = new List<Point[]> { new[] { b, c }, new[] { a, c }, new[] { b, d }, new[] { a, d } };

            Assert.Equal(1, Math3DUtilities.PolygonSearch(a, b, path, edges, new List<int>()));
            Assert.Equal(new[] { a, b, c, a }, path);
        }

        [Fact]
        public void ARayThroughABoxTreeBuiltWithoutSurfacesFindsNothing()
        {
            var tree = new AxisAlignedBoundingBoxItemModel<SurfaceItemModel>(new Queue<SurfaceCuboid<SurfaceItemModel>>());
            double? closestDistance = null;
            SurfaceItemModel closestSurface = null;

            tree.FindIntersection(null, null, new Point(0, 0, -1), new Vector(0, 0, 1), ref closestDistance, ref closestSurface);

            Assert.Null(closestDistance);
            Assert.Null(closestSurface);
        }
    }
}
