using System;
using System.Globalization;
using System.IO;
using SpinFire.LinearAlgebra.Primitives;
using Xunit;

namespace SpinFire.Tests.LinearAlgebra
{
    public class PrimitivesTests
    {
        [Fact]
        public void CrossFollowsTheRightHandRuleAndDotMeasuresProjection()
        {
            Assert.Equal(Vector3D.UnitZ, Vector3D.UnitX.Cross(Vector3D.UnitY));
            Assert.Equal(-Vector3D.UnitZ, Vector3D.UnitY.Cross(Vector3D.UnitX));
            Assert.Equal(-2.0, new Vector3D(1, 2, 3).Dot(new Vector3D(3, -1, -1)));
            Assert.Equal(5.0, new Vector3D(3, 4, 0).Length());
            Assert.Equal(new Vector3D(0.6, 0.8, 0), new Vector3D(3, 4, 0).Normalize());
            Assert.Equal(2.0, new Vector2D(1, 0).Cross(new Vector2D(0, 2)));
        }

        [Fact]
        public void MatrixArrayIsRowMajorAndTranslationSitsInTheLastRow()
        {
            var m = new Matrix4x4D(new double[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16 });
            Assert.Equal((2.0, 5.0, 16.0), (m.M12, m.M21, m.M44));

            var move = Matrix4x4D.Identity.Translate(1, 2, 3);
            Assert.Equal(new Point3D(2, 2, 3), move.Transform(new Point3D(1, 0, 0)));
            // Directions are not moved.
            Assert.Equal(Vector3D.UnitX, move.Transform(Vector3D.UnitX));
        }

        [Fact]
        public void ProductAppliesTheLeftMatrixFirst()
        {
            // Rotation of 90 degrees about Z in the row-vector convention: x goes to y.
            var rotate = new Matrix4x4D(0, 1, 0, 0, -1, 0, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1);
            var move = Matrix4x4D.Identity.Translate(5, 0, 0);

            Assert.Equal(new Point3D(5, 1, 0), (rotate * move).Transform(new Point3D(1, 0, 0)));
            Assert.Equal(new Point3D(0, 6, 0), (move * rotate).Transform(new Point3D(1, 0, 0)));

            var p = new Point3D(1, 0, 0);
            p.BeTransformedBy(rotate);
            Assert.Equal(new Point3D(0, 1, 0), p);
        }

        [Fact]
        public void AnglesStayDefinedAtTheLimits()
        {
            var v = new Vector3D(1e-3, 1e-3, 1e-3);
            // Rounding pushes the cosine of parallel vectors past 1; the angle is still 0, not NaN.
            Assert.Equal(0.0, v.AngleWith(v * 3.0), 6);
            Assert.Equal(Math.PI, v.AngleWith(-v), 6);
            Assert.Equal(Math.PI / 2, Point3D.AngleBetweenThreePoints(new Point3D(1, 0, 0), Point3D.Origin, new Point3D(0, 5, 0)), 12);
            Assert.True(double.IsNaN(Vector3D.Zero.AngleWith(Vector3D.UnitX)));
        }

        [Fact]
        public void DistancesAndPlaneProjection()
        {
            Assert.Equal(5.0, new Point3D(1, 1, 1).DistanceTo(new Point3D(4, 5, 1)));
            Assert.Equal(new Vector3D(0, 0, -1), new Point3D(0, 0, 3).DirectionTo(Point3D.Origin));

            // 2z - 6 = 0 is the plane z = 3 once the coefficients are normalised.
            var plane = Plane.FromPlanarCoefficients(0, 0, 2, -6);
            Assert.Equal(new Point3D(1, 2, 3), plane.Project(new Point3D(1, 2, 7)));
            Assert.Equal(-3.0, plane.DistanceTo(Point3D.Origin));

            var facing = Plane.FromDirectionPoint(new Vector3D(0, 3, 0), Point3D.Midpoint(new Point3D(0, 2, 0), new Point3D(4, 4, 4)));
            Assert.Equal(new Point3D(9, 3, -1), facing.Project(new Point3D(9, -8, -1)));
        }

        [Fact]
        public void NormalOfAnArcFollowsItsWinding()
        {
            var center = new Point3D(1, 1, 5);
            var arc = new[] { new Point3D(2, 1, 5), new Point3D(1, 2, 5), new Point3D(0, 1, 5) };

            Assert.Equal(Vector3D.UnitZ, Point3D.CalculateNormal(center, arc));
            Array.Reverse(arc);
            Assert.Equal(-Vector3D.UnitZ, Point3D.CalculateNormal(center, arc));
            Assert.Equal(Vector3D.Zero, Point3D.CalculateNormal(center, new[] { new Point3D(2, 1, 5) }));
        }

        [Fact]
        public void PointsAndMatricesSurviveTextAndBinaryRoundTrips()
        {
            var point = new Point3D(1.5, -2, 1e-7);
            Assert.Equal(point, Point3D.Parse(point.ToString(null, CultureInfo.InvariantCulture)));
            Assert.Throws<FormatException>(() => Point3D.Parse("1, 2"));

            var matrix = Matrix4x4D.Identity.Translate(7, 8, 9);
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            point.WriteBinary(writer);
            matrix.WriteBinary(writer);
            stream.Position = 0;
            var reader = new BinaryReader(stream);
            Assert.Equal(point, Point3D.ReadBinary(reader));
            Assert.Equal(matrix, Matrix4x4D.ReadBinary(reader));
        }
    }
}
