/*
 * Draws an ellipse outline from 80 unit-circle points computed once in the constructor. On each
 * Draw they are scaled to the requested width and height, and the closed polyline closes the
 * shape.
 */
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.Visualize.Utilities;

namespace SpinFire.Graphics.Models.Markups.Graphics
{
    public class Oval2DGraphicsModel : Shape2DGraphicsModel
    {
        private const int _k_Vertexes = 80; //smooth oval with 80 vertexes
        private HPS.Point[] _points;

        #region Private Methods

        private void FillOvalPoints(ref HPS.Point[] points, float width, float height)
        {
            for (int i = 0; i < _k_Vertexes; i++)
            {
                // Half-axes are width/2 and height/2 around the origin. Example: width 10 and
                // height 4 put point 0 at (5, 0) and point 20, at 90°, at (0, 2).
                float x = _points[i].x * width / 2;
                float y = _points[i].y * height / 2;

                points[i] = new HPS.Point(x, y, 0);
            }
        }

        #endregion

        #region Public Methods

        public override void Draw(float width, float height)
        {
            HPS.Point[] ovalPoints = new HPS.Point[_k_Vertexes];
            FillOvalPoints(ref ovalPoints, width, height);
            _closedPolyline2DGraphicsModel.DrawLine(ovalPoints);
        }

        #endregion

        public Oval2DGraphicsModel(GraphicsModel graphicsModel, HPS.SegmentKey markupSegment)
            : base(graphicsModel, markupSegment)
        {
            _points = new HPS.Point[_k_Vertexes];
            double startAngle = 0;
            // 80 steps of 4.5° cover exactly 360°, ending at 355.5°, so 0° is not repeated; the
            // closing segment comes from the closed polyline.
            double angle = 4.5 * System.Math.PI / 180;
            for (int i = 0; i < _k_Vertexes; i++)
            {
                float x = ((float)System.Math.Cos(startAngle));
                float y = ((float)System.Math.Sin(startAngle));
                _points[i] = new HPS.Point(x, y, 0);
                startAngle += angle;
            }
        }
    }
}
