using System;
using System.Linq;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.LinearAlgebra.Utilities;
using Xunit;

namespace SpinFire.Tests.LinearAlgebra
{
    public class PlaneFitTests
    {
        // A 5 x 5 grid on the plane z = 2 with the 12 odd-numbered points lifted by 1e-4.
        private static readonly Point3D[] Grid = Enumerable.Range(0, 25)
            .Select(i => new Point3D(i % 5, i / 5, 2 + (i % 2) * 1e-4)).ToArray();

        [Fact]
        public void FittedPlaneIsFlatOnlyWithinTheTolerance()
        {
            Assert.True(Grid.TryGetFittingPlane(out Plane plane, 1e-3));
            Assert.Equal(1.0, Math.Abs(plane.Normal.Z), 6);
            Assert.Equal(0.0, Math.Abs(plane.DistanceTo(new Point3D(7, -3, 2 + 12 / 25.0 * 1e-4))), 9);

            Assert.False(Grid.TryGetFittingPlane(out _, 1e-6));
            Assert.False(new[] { Point3D.Origin, new Point3D(1, 1, 1), new Point3D(2, 2, 2) }.TryGetFittingPlane(out _, 1.0));
        }

        [Fact]
        public void FitUsesOnlyPointsInsideTheBoundaryHull()
        {
            var boundary = new[] { new Point3D(0, 0, 2), new Point3D(4, 0, 2), new Point3D(4, 4, 2), new Point3D(0, 4, 2) };
            var points = Grid.Concat(new[] { new Point3D(40, 40, 2) }).ToArray();

            Assert.True(PlaneUtilities.GetFittingPlane(PlaneUtilities.DefaultAccuracy, points, new ConvexBoundaryPointFilter(new ConvexHull(boundary)),
                out Point3D center, out Vector3D normal, out Vector3D axisX, out Vector3D axisY));

            Assert.Equal(2.0, center.X, 6);
            Assert.Equal(2.0, center.Y, 6);
            // The axes carry the spread: the grid spreads equally in X and Y (sqrt 2), hardly in Z,
            // across the plane z = 2.
            Assert.Equal(Math.Sqrt(2), axisX.Length(), 6);
            Assert.Equal(Math.Sqrt(2), axisY.Length(), 6);
            Assert.True(normal.Length() < 1e-4);
            Assert.Equal(1.0, Math.Abs(normal.Normalize().Z), 6);
        }
    }
}
