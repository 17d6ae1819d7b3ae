namespace SpinFire.Graphics.Models.Markups.Graphics
{
    /// <summary>
    /// This is points are using lines to connect with, not a spline like CurveLine2DGraphicsModel. 
    /// This is also an open line [no-closed] (also e.g. can be used for TwopointLeader) because start and end points don't overlap.
    /// </summary>
    public class Polyline2DGraphicsModel : Line2DGraphicsModel
    {
        #region Private Members

        /// <summary>
        /// Key of the line inserted last; ReplacePoint edits only that line.
        /// </summary>
        protected HPS.LineKey _lineKey;
        #endregion

        #region Protected Methods

        protected override void SetVisible(bool isVisible)
        {
            _lineSegment.GetVisibilityControl().SetLines(isVisible);
        }

        #endregion

        #region Public Methods

        public override void DrawLine(HPS.Point[] points)
        {
            base.DrawLine(points);

            _lineKey = _lineSegment.InsertLine(points);
        }

        public override void ReplacePoint(ulong index, HPS.Point point)
        {
            // index must be below that line's point count.
            _lineKey.EditPointsByReplacement(index, new HPS.Point[] { point });
        }

        public override void Dispose()
        {
            // The base class deletes the segment holding the line before the key is cleared.
            base.Dispose();

            _lineKey = null;
        }
        #endregion

        public Polyline2DGraphicsModel(GraphicsModel graphicsModel, HPS.SegmentKey markupSegment)
            : base(graphicsModel, markupSegment)
        {
        }
    }
}
