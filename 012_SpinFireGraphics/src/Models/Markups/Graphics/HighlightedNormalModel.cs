/*
 * Draws a normal vector as a short line from the origin, drawn twice: a thin outline in the
 * highlighted-edge style, and a thicker black line with a marker at the origin. The constructor
 * builds the segment tree once, with both lines collapsed to the origin. Show reshapes both lines
 * to the given vector and makes them visible, and Hide switches them off again.
 */
using HPS;
using SpinFire.Graphics.Managers;

namespace SpinFire.Graphics.Models.Markups.Graphics
{
    /// <summary>
    /// Visualizes the normal of a given shell
    /// </summary>
    public class HighlightedNormalModel
    {
        #region Properties

        /// <summary>
        /// The main segment of this HighlightedNormalModel.
        /// All elements are contained in this segment.
        /// </summary>
        private readonly SegmentKey _highlightedNormalModelSegmentKey;

        /// <summary>
        /// The segment that contains the outline of the normal.
        /// </summary>
        private readonly SegmentKey _outlineSegmentKey;

        /// <summary>
        /// Segment of the normal vector.
        /// </summary>
        private readonly SegmentKey _normalSegment;

        /// <summary>
        /// The LineKey of the outline
        /// </summary>
        private readonly LineKey _outlineLineKey;
        /// <summary>
        /// Thicker black line that Show reshapes together with the outline.
        /// </summary>
        private readonly LineKey _normalLineKey;

        #endregion

        #region Public Members

        public void Show(Vector normal)
        {
            // Both lines are replaced from point index 0 with the origin and the vector tip; with
            // the 1/8 scale, a normal of (0,0,8) draws one unit long.
            _outlineLineKey.EditPointsByReplacement(0, new[] { Point.Origin(), new Point(normal) });
            _normalLineKey.EditPointsByReplacement(0, new[] { Point.Origin(), new Point(normal) });

            // Visibility is set on the parent segment, so both child segments follow it.
            _highlightedNormalModelSegmentKey.GetVisibilityControl().SetLines(true).SetMarkers(true);
        }

        public void Hide()
        {
            _highlightedNormalModelSegmentKey.GetVisibilityControl().SetLines(false).SetMarkers(false);
        }
        /// <summary>
        /// Each child segment is flushed of its contents and then deleted.
        /// </summary>
        public void Dispose()
        {
            _outlineSegmentKey.Flush();
            _outlineSegmentKey.Delete();

            _normalSegment.Flush();
            _normalSegment.Delete();
        }

        #endregion

        public HighlightedNormalModel(SegmentKey segmentKey)
        {
            // create HighlightedNormalModelSegment
            _highlightedNormalModelSegmentKey = segmentKey.Subsegment();
            _highlightedNormalModelSegmentKey.GetStyleControl().PushNamed(StyleManager.GetStyleName(StyleManager.Style.HighlightedEdge));
            // The 1/8 scale and the camera-scale transform mask set how large the normal is drawn,
            // and the overlay setting draws the whole segment as an overlay.
            _highlightedNormalModelSegmentKey.SetModellingMatrix(MatrixKit.GetDefault().Scale(1 / 8.0f, 1 / 8.0f, 1 / 8.0f));
            _highlightedNormalModelSegmentKey.GetTransformMaskControl().SetCameraScale(true);
            _highlightedNormalModelSegmentKey.GetDrawingAttributeControl().SetOverlay(HPS.Drawing.Overlay.Default);

            // create outline segment
            _outlineSegmentKey = _highlightedNormalModelSegmentKey.Subsegment();
            _outlineSegmentKey.GetLineAttributeControl()
                .SetWeight(2f);

            _outlineLineKey = _outlineSegmentKey.InsertLine(Point.Origin(), Point.Origin());

            // create normal segment
            _normalSegment = _highlightedNormalModelSegmentKey.Subsegment();
            // A displacement of -1 shifts this line's depth relative to the outline, which runs
            // along the same points.
            _normalSegment.GetDrawingAttributeControl()
                .SetGeneralDisplacement(true, -1);
            _normalSegment.GetLineAttributeControl()
                .SetWeight(4.0f);
            _normalSegment.GetMarkerAttributeControl()
                .SetSize(0.15f);

            _normalLineKey = _normalSegment.InsertLine(Point.Origin(), Point.Origin());

            _normalSegment.GetMaterialMappingControl()
                .SetLineColor(RGBAColor.Black());

            // Marker at the base of the normal, sized by the 0.15 setting above.
            _normalSegment.InsertMarker(Point.Origin());
        }
    }
}
