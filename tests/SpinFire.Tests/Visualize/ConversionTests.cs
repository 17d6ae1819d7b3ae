using HPS;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.Visualize.Utilities;
using Xunit;

namespace SpinFire.Tests.Visualize
{
    public class ConversionTests
    {
        [Fact]
        public void TwoDimensionalPointsGetZeroDepthAndLoseDepthOnTheWayBack()
        {
            Assert.Equal(new[] { new HPS.Point(1.5f, -2, 0) }, PointConversions.ToHpsPoints(new[] { new Point2F(1.5f, -2) }));
            var back = PointConversions.ToPoint2FArray(new[] { new HPS.Point(3, 4, 9) });
            Assert.Equal(3f, back[0].X);
            Assert.Equal(4f, back[0].Y);
        }

        [Fact]
        public void TwoDimensionalTransformActsOnXAndYAndLeavesDepthAlone()
        {
            // 90 degrees counter-clockwise, then a move by (10, 20).
            var matrix = new Matrix3x3F(0, 1, 0, -1, 0, 0, 10, 20, 1);

            var kit = MatrixConversions.ToMatrixKit(matrix);

            Assert.Equal(new HPS.Point(8, 21, 7), kit.Transform(new HPS.Point(1, 2, 7)));
        }

        [Fact]
        public void FourByFourMatrixSurvivesTheRoundTripThroughTheKit()
        {
            var matrix = new Matrix4x4D(1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16);

            var back = MatrixConversions.ToMatrix4x4D(MatrixConversions.ToMatrixKit(matrix));

            Assert.Equal(matrix, back);
        }
    }
}
