using System;
using System.Linq;
using SpinFire.Graphics.Utilities;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.UI.Graphics.Utilities;
using Xunit;

namespace SpinFire.Tests.UIGraphics
{
    public class ArcPickTests
    {
        private static Point3D[] Arc(Point3D center, double radius, double from, double to, int segments) =>
            Enumerable.Range(0, segments + 1)
                .Select(i => from + (to - from) * i / segments)
                .Select(a => new Point3D(center.X + radius * Math.Cos(a), center.Y + radius * Math.Sin(a), center.Z))
                .ToArray();

        [Fact]
        public void PickedQuarterArcGivesItsCentreRadiusAndSweep()
        {
            var points = Arc(new Point3D(1, 1, 3), 2, 0, Math.PI / 2, 8);

            Assert.True(ArcUtilities.TryFitCircle(points, out var center, out var radius, out var sweep, out var closed));
            Assert.Equal(1, center.X, 6);
            Assert.Equal(1, center.Y, 6);
            Assert.Equal(3, center.Z, 6);
            Assert.Equal(2, radius, 6);
            Assert.Equal(Math.PI / 2, sweep, 6);
            Assert.False(closed);
        }

        [Fact]
        public void ClosedEdgeIsAFullCircle()
        {
            var points = Arc(new Point3D(0, 0, 0), 5, 0, 2 * Math.PI, 12);
            points[points.Length - 1] = points[0];

            Assert.True(ArcUtilities.TryFitCircle(points, out _, out var radius, out var sweep, out var closed));
            Assert.True(closed);
            Assert.Equal(5, radius, 6);
            Assert.Equal(2 * Math.PI, sweep, 9);
        }

        [Fact]
        public void EdgesOffOneCircleAreNotArcs()
        {
            var corner = new[] { new Point3D(0, 0, 0), new Point3D(1, 0, 0), new Point3D(2, 0, 0), new Point3D(2, 1, 0), new Point3D(2, 2, 0) };
            var straight = new[] { new Point3D(0, 0, 0), new Point3D(1, 1, 1), new Point3D(2, 2, 2) };
            var twisted = Arc(new Point3D(0, 0, 0), 1, 0, Math.PI, 6);
            twisted[3] = new Point3D(twisted[3].X, twisted[3].Y, 0.5);

            Assert.False(ArcUtilities.TryFitCircle(corner, out _, out _, out _, out _));
            Assert.False(ArcUtilities.TryFitCircle(straight, out _, out _, out _, out _));
            Assert.False(ArcUtilities.TryFitCircle(twisted, out _, out _, out _, out _));
            Assert.False(ArcUtilities.TryFitCircle(new[] { new Point3D(0, 0, 0), new Point3D(1, 0, 0) }, out _, out _, out _, out _));
        }

        [Fact]
        public void DragRayMeetsTheSectionPlaneAndMissesItWhenParallel()
        {
            var plane = new Plane3D(new Vector3D(0, 0, 1), new Point3D(0, 0, 2));

            Assert.True(plane.Intersect(new Point3D(1, 1, 10), new Vector3D(0, 0, -1), out var hit));
            Assert.Equal(new Point3D(1, 1, 2), hit);

            var kept = new Point3D(7, 7, 7);
            var origin = new Point3D(0, 0, 5);
            var along = new Vector3D(1, 0, 0);
            Assert.False(plane.IntersectLine(ref origin, ref along, ref kept));
            Assert.Equal(new Point3D(7, 7, 7), kept);
        }
    }
}
