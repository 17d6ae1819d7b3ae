using System;
using System.Collections.Generic;
using System.Linq;
using SpinFire.LinearAlgebra.Primitives;
using Xunit;

namespace SpinFire.Tests.Geometry
{
    public class ShapeFitTests
    {
        [Fact]
        public void BoxFitTurnsToTheShapeInsteadOfTheAxes()
        {
            // The corners of a 2 x 1 x 0.5 box turned 30 degrees about Z: its axis-aligned box is about 2.08.
            double c = Math.Cos(Math.PI / 6), s = Math.Sin(Math.PI / 6);
            IList<Point3D> corners = Enumerable.Range(0, 8)
                .Select(i => new Point3D(2.0 * (i & 1), (i >> 1) & 1, 0.5 * ((i >> 2) & 1)))
                .Select(p => new Point3D(p.X * c - p.Y * s, p.X * s + p.Y * c, p.Z + 3)).ToList();

            Assert.True(corners.TryFit(out Fit fit));

            Assert.InRange(fit.Volume(), 1.0 - 1e-9, 1.02);
            Assert.All(corners, p => Assert.True(new BoundingBox2(p).IsWithinDistance(fit, 1e-6)));
            Assert.False(new List<Point3D>().TryFit(out _));
        }

        [Fact]
        public void CircleThroughThreePointsAndItsSector()
        {
            Assert.True(CircularGeometry.CircleCenterAndRadiusByThreePoints(new Point3D(1, 0, 2), new Point3D(0, 1, 2), new Point3D(-1, 0, 2), out CircularGeometry circle));
            Assert.Equal(new Point3D(0, 0, 2), circle.Center);
            Assert.Equal(1.0, circle.Radius, 12);
            Assert.Equal(Vector3D.UnitZ, circle.Normal);
            Assert.False(CircularGeometry.CircleCenterAndRadiusByThreePoints(Point3D.Origin, new Point3D(1, 1, 1), new Point3D(2, 2, 2), out _));

            // A half turn counter-clockwise sweeps half the disc.
            Assert.Equal(Math.PI / 2, ArcGeometry.Area(new Point3D(1, 0, 2), new Point3D(-1, 0, 2), circle.Center, circle.Normal, 1.0), 12);

            // The arc from the first through the second to the third point, walked in nine chords:
            // three quarters of the unit circle here, not the short way round.
            var arc = new[] { new Point3D(1, 0, 0), new Point3D(-1, 0, 0), new Point3D(0, -1, 0) };
            Assert.Equal(1.5 * Math.PI, CurveSimplifier.ComputeVolume(arc), 1);
        }

        [Fact]
        public void TriangulatingACounterClockwiseNotchedPolygonStaysInside()
        {
            // A square with a notch cut down to (2, 1) from its top edge: area 10, wound counterclockwise.
            var points = new[] { new Point2D(0, 0), new Point2D(4, 0), new Point2D(4, 4), new Point2D(2, 1), new Point2D(0, 4) };
            Assert.True(Polygon2D.TryCreate(points, out Polygon2D polygon));

            var groups = polygon.Triangulate();

            Assert.Equal(12, groups.Length);
            var areas = Enumerable.Range(0, 3).Select(t =>
            {
                Point2D a = points[groups[4 * t + 1]], b = points[groups[4 * t + 2]], c = points[groups[4 * t + 3]];
                return 0.5 * ((b.X - a.X) * (c.Y - a.Y) - (c.X - a.X) * (b.Y - a.Y));
            }).ToList();
            Assert.All(areas, area => Assert.True(area > 0));
            Assert.Equal(10.0, areas.Sum(), 12);
        }
    }
}
