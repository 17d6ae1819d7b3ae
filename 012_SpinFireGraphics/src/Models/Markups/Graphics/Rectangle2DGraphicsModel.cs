/*
 * Draws an axis-aligned rectangle centered on the origin as four corners handed to the closed
 * polyline, which adds the closing edge.
 */
using SpinFire.Graphics.Utilities;

namespace SpinFire.Graphics.Models.Markups.Graphics
{
    public class Rectangle2DGraphicsModel : Shape2DGraphicsModel
    {
        private const int _k_Vertexes = 4; //rectangle2D has four points
        #region Private Methods

        private static void FillRectangle2DPoints(ref HPS.Point[] points, float width, float height)
        {
            //rectangle2D geometry recalculation
            float widthHalf = width / 2;
            float heightHalf = height / 2;
            // Corners run bottom-left, top-left, top-right, bottom-right. Example: width 4 and
            // height 2 give (-2,-1), (-2,1), (2,1), (2,-1).
            points[0] = new HPS.Point(-widthHalf, -heightHalf, 0);
            points[1] = new HPS.Point(-widthHalf, heightHalf, 0);
            points[2] = new HPS.Point(widthHalf, heightHalf, 0);
            points[3] = new HPS.Point(widthHalf, -heightHalf, 0);
        }

        #endregion

        #region Public Methods

        public override void Draw(float width, float height)
        {
            HPS.Point[] rectangle2DPoints = new HPS.Point[_k_Vertexes];
            FillRectangle2DPoints(ref rectangle2DPoints, width, height);
            _closedPolyline2DGraphicsModel.DrawLine(rectangle2DPoints);
        }

        #endregion

        public Rectangle2DGraphicsModel(GraphicsModel graphicsModel, HPS.SegmentKey markupSegment)
            : base(graphicsModel, markupSegment)
        {
        }
    }
}
