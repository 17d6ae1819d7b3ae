using System.Collections.Generic;
using System.Threading;
using SpinFire.LinearAlgebra.Primitives;
using Xunit;

namespace SpinFire.Tests.Geometry
{
    public class DistanceTests
    {
        [Fact]
        public void SegmentPairsReportWhereTheyAreClosest()
        {
            var xAxis = new[] { new Point3D(0, 0, 0), new Point3D(2, 0, 0) };

            // Crossing above each other: closest inside both.
            var d = SegmentIntersection.SquaredDistance(xAxis, new[] { new Point3D(1, -1, 1), new Point3D(1, 1, 1) },
                out Point3D p, out Point3D q, out double s, out double t, out var region);
            Assert.Equal((1.0, 0.5, 0.5, SegmentIntersection.SegmentRegion.Interior), (d, s, t, region));
            Assert.Equal((new Point3D(1, 0, 0), new Point3D(1, 0, 1)), (p, q));

            // Side by side: parallel.
            SegmentIntersection.SquaredDistance(xAxis, new[] { new Point3D(1, 1, 0), new Point3D(3, 1, 0) }, out _, out _, out _, out _, out region);
            Assert.Equal(SegmentIntersection.SegmentRegion.Parallel, region);

            // Past the end: clamped to an endpoint.
            d = SegmentIntersection.SquaredDistance(xAxis, new[] { new Point3D(3, -1, 0), new Point3D(3, 1, 0) }, out p, out _, out _, out _, out region);
            Assert.Equal((1.0, new Point3D(2, 0, 0), SegmentIntersection.SegmentRegion.Endpoint), (d, p, region));
        }

        [Fact]
        public void PointTriangleDistanceFindsFaceEdgeAndCorner()
        {
            Point3D a = Point3D.Origin, b = new Point3D(1, 0, 0), c = new Point3D(0, 1, 0);

            Assert.Equal(2.0, new Point3D(0.25, 0.25, 2).Distance(a, b, c, out Point3D nearest), 12);
            Assert.Equal(new Point3D(0.25, 0.25, 0), nearest);
            Assert.Equal(1.0, new Point3D(0.5, -1, 0).Distance(a, b, c, out nearest), 12);
            Assert.Equal(new Point3D(0.5, 0, 0), nearest);
            Assert.Equal(5.0, new Point3D(-3, -4, 0).Distance(a, b, c, out nearest), 12);
            Assert.Equal(a, nearest);
        }

        [Fact]
        public void ClosestFacingTrianglesAreFoundWithAnAngleStepThatDoesNotDivide180()
        {
            // Facing each other one apart: the first looks down X (180 degrees from it), the second up X.
            var first = new List<Facet2> { new Facet2(new Point3D(1, 0, 0), new Point3D(1, 0, 1), new Point3D(1, 1, 0)) };
            var second = new List<Facet2> { new Facet2(new Point3D(0, 0, 0), new Point3D(0, 1, 0), new Point3D(0, 0, 1)) };

            var pair = TrianglePairFinder.FindClosestPair(first, second, true, 7, 1e-9, CancellationToken.None, out _, out _);

            Assert.Equal(1.0, (pair[0] - pair[1]).Length(), 12);
        }
    }
}
