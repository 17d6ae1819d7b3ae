using SpinFire.Core;
using SpinFire.LinearAlgebra.Primitives;
using Xunit;

namespace SpinFire.Tests.UIGraphics
{
    public class SurfacePointToEdgeTests
    {
        private static readonly Point3D[] Edge = { new Point3D(0, 0, 0), new Point3D(2, 0, 0), new Point3D(2, 2, 0) };

        [Fact]
        public void SurfacePointIsMeasuredToTheNearestPointInsideALaterSegment()
        {
            var surfacePoint = new Point3D(3, 1, 5);
            var closest = default(Point3D);

            CoreUtilities.FindClosestPointOnLine(ref surfacePoint, Edge, ref closest);

            Assert.Equal(new Point3D(2, 1, 0), closest);
        }

        [Fact]
        public void SurfacePointBeyondTheEdgeIsMeasuredToItsEnd()
        {
            var surfacePoint = new Point3D(-3, -1, 0);
            var closest = default(Point3D);

            CoreUtilities.FindClosestPointOnLine(ref surfacePoint, Edge, ref closest);

            Assert.Equal(new Point3D(0, 0, 0), closest);
        }
    }
}
