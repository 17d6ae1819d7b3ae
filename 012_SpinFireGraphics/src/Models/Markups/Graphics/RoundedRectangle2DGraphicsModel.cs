/*
 * Draws a rectangle with rounded corners, centered on the origin. Each corner becomes an arc from
 * PointUtility.DrawArc between two points on the adjacent edges, with the corner itself as the
 * middle point of the triple. The four arcs are joined in order. The straight sides come from the
 * closed polyline, which connects each arc's end to the next arc's start and the last arc back to
 * the first.
 */
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.Visualize.Utilities;
using System.Collections.Generic;

namespace SpinFire.Graphics.Models.Markups.Graphics
{
    public class RoundedRectangle2DGraphicsModel : Shape2DGraphicsModel
    {
        private const float _circle_percentage = 2f / 3f; // use 2/3 points of a circle

        #region Private Methods

        private static HPS.Point[] FillRoundedRectangle2DPoints(float width, float height)
        {
            //rectangle2D geometry recalculation
            double widthHalf = width * 0.5;
            double heightHalf = height * 0.5;

            Point2D[] rectangle2DPoints = new[]
            {
                new Point2D(-widthHalf, -heightHalf),
                new Point2D(-widthHalf, heightHalf),
                new Point2D(widthHalf, heightHalf),
                new Point2D(widthHalf, -heightHalf)
            };

            // _circle_percentage of circle
            double eighth = widthHalf * _circle_percentage,
                   fourth = heightHalf * _circle_percentage;

            // eighth and fourth are 2/3 of the half width and half height, so each rounded corner
            // spans the outer third of every half side. Example: width 6 and height 3 give half
            // sizes 3 and 1.5, with eighth 2 and fourth 1. The eight points run clockwise from the
            // left edge, and each pair brackets one corner.
            Point2D[] offsetPoints = new[]
            {
                new Point2D(-widthHalf, -fourth),
                new Point2D(-widthHalf, fourth),
                new Point2D(-eighth, heightHalf),
                new Point2D(eighth, heightHalf),
                new Point2D(widthHalf, fourth),
                new Point2D(widthHalf, -fourth),
                new Point2D(eighth, -heightHalf),
                new Point2D(-eighth, -heightHalf)
            };

            // spline points, start and end point overlap to make a circular curving edge,
            // and then connect it with straight line to make a rounded rectangle 
            List<Point2D> roundedRectanglex = new List<Point2D>();
                   // Arcs run top-left, top-right, bottom-right, bottom-left. Continuing the
                   // example, the first arc goes from (-3, 1), with corner (-3, 1.5), to (-2,
                   // 1.5).
                   roundedRectanglex.AddRange(
                   PointUtility.DrawArc(new[] { offsetPoints[1], rectangle2DPoints[1], offsetPoints[2] },
                        HPS.ApproximationType.Medium));
                   roundedRectanglex.AddRange(
                   PointUtility.DrawArc(new[] { offsetPoints[3], rectangle2DPoints[2], offsetPoints[4] },
                        HPS.ApproximationType.Medium));
                   roundedRectanglex.AddRange(
                   PointUtility.DrawArc(new[] { offsetPoints[5], rectangle2DPoints[3], offsetPoints[6] },
                        HPS.ApproximationType.Medium));
                   // The last arc ends at offsetPoints[0] on the left edge, below the start of the
                   // first arc, and the polyline closes the left side between them.
                   roundedRectanglex.AddRange(
                   PointUtility.DrawArc(new[] { offsetPoints[7], rectangle2DPoints[0], offsetPoints[0] },
                        HPS.ApproximationType.Medium));
            return roundedRectanglex.ToList3DPoints(); 
        }

        #endregion

        #region Public Methods

        public override void Draw(float width, float height)
        {
            HPS.Point[] roundedPoints = FillRoundedRectangle2DPoints(width, height);
            _closedPolyline2DGraphicsModel.DrawLine(roundedPoints);
        }

        #endregion

        public RoundedRectangle2DGraphicsModel(GraphicsModel graphicsModel, HPS.SegmentKey markupSegment)
            : base(graphicsModel, markupSegment)
        {
        }
    }
}
