/*
 * Builds the outline of a speech-bubble callout: an ellipse with its lower-right part cut open and
 * replaced by a tail that runs down to a tip below the ellipse, mirrored to the left when the
 * x-axis flip is set. The constructor computes two runs of unit-circle points once. Each Draw
 * scales them to the requested width and height, puts the tip between the runs and hands the array
 * to the closed polyline, which joins the last point back to the first.
 */
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.Visualize.Utilities;

namespace SpinFire.Graphics.Models.Markups.Graphics
{
    public class Callout2DGraphicsModel : Shape2DGraphicsModel
    {
        private const int _vertexCount = 71; //oval 60 vertexes + 1 tip vertex + rectangle2D 10 vertexes = 71
        private const int _ovalVertexCount = 60;
        private const int _rectangle2DVertexCount = 10;

        /// <summary>
        /// Unit-circle points from 0° to 287.625° in 4.875° steps; FillCallout2DPoints scales them
        /// into the body of the bubble.
        /// </summary>
        private readonly HPS.Point[] _ovalPoints;
        /// <summary>
        /// Ten more unit-circle points from 337.5° to 357.75° in 2.25° steps; they come after the
        /// tip, so the angles between the two runs stay open for the tail.
        /// </summary>
        private readonly HPS.Point[] _rectangle2DPoints;
        private readonly bool _flipXAxis;//if true then callout is left

        #region Private Methods

        /// <summary>
        /// Maps the stored points onto an ellipse centered at (0, height/8) with half-axes width/2
        /// and height/4. It writes the 60 body points, then the tip at index 60, then the 10
        /// closing points. Example: width 100 and height 80 give a center y of 10, an ellipse
        /// bottom at y -10 and a tip at (0, -30). The array is passed by ref so that an override
        /// can replace it with one of another length.
        /// </summary>
        protected virtual void FillCallout2DPoints(ref HPS.Point[] points, float width, float height)
        {
            float ovalHeight = height / 2;
            float translatedRectangleHeight = ovalHeight / 4;
            float reverseVal = _flipXAxis ? -1 : 1;
            //rotated angle with translation
            for (int i = 0; i < _ovalVertexCount; i++)
            {
                float x = _ovalPoints[i].x * width / 2;
                float y = translatedRectangleHeight + _ovalPoints[i].y * height / 4;

                points[i] = new HPS.Point(reverseVal * x, y, 0);
            }

            // The tip sits on the y-axis, height/2 below the ellipse center, which puts it a
            // quarter of the height under the ellipse's lowest point.
            points[_ovalVertexCount] = new HPS.Point(0, translatedRectangleHeight - ovalHeight, 0);

            //rotated angle with translation
            for (int j = 0; j < _rectangle2DVertexCount; j++)
            {
                float x = _rectangle2DPoints[j].x * width / 2;
                float y = translatedRectangleHeight + _rectangle2DPoints[j].y * height / 4;

                points[_ovalVertexCount + 1 + j] = new HPS.Point(reverseVal * x, y, 0);
            }
        }

        #endregion

        #region Public Methods

        public override void Draw(float width, float height)
        {
            HPS.Point[] callout2DPoints = new HPS.Point[_vertexCount];
            // A fresh array is made on each call; afterwards the variable may refer to an array
            // built by an override, and that array is what gets drawn.
            FillCallout2DPoints(ref callout2DPoints, width, height);
            _closedPolyline2DGraphicsModel.DrawLine(callout2DPoints);
        }

        #endregion

        public Callout2DGraphicsModel(GraphicsModel graphicsModel, HPS.SegmentKey markupSegment, bool flipXAxis)
            : base(graphicsModel, markupSegment)
        {
            _ovalPoints = new HPS.Point[_ovalVertexCount];
            _rectangle2DPoints = new HPS.Point[_rectangle2DVertexCount];
            _flipXAxis = flipXAxis;

            //oval generation 
            double startAngle = 0;
            double angle = 4.875 * System.Math.PI / 180;
            for (int i = 0; i < _ovalVertexCount; i++)
            {
                float x = ((float)System.Math.Cos(startAngle));
                float y = ((float)System.Math.Sin(startAngle));
                _ovalPoints[i] = new HPS.Point(x, y, 0);
                startAngle += angle;
            }

            //rectangle 2D generation
            startAngle += 45 * System.Math.PI / 180;
            // The first loop leaves startAngle at 60 × 4.875° = 292.5°; adding 45° starts this run
            // at 337.5°, and the skipped angles between the runs are where the tail goes.
            angle = 2.25 * System.Math.PI / 180;
            for (int i = 0; i < _rectangle2DVertexCount; i++)
            {
                float x = ((float)System.Math.Cos(startAngle));
                float y = ((float)System.Math.Sin(startAngle));
                _rectangle2DPoints[i] = new HPS.Point(x, y, 0);
                startAngle += angle;
            }
        }
    }
}
