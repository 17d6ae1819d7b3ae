/*
 * Collects clicked points on a 2D canvas and draws them as a curve line with a rubber band that
 * follows the cursor. The base class gathers SelectedWorldPoints. After each accepted click,
 * Select redraws the whole polyline with an extra trailing copy of the last point. Highlight then
 * moves that trailing point to the cursor's world position. Reset removes the drawn line before
 * the base reset, and Dispose releases the line graphics model once.
 */
using HPS;
using SpinFire.Graphics.Models.Markups.Graphics;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Data.Markups.Shapes;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Views;

namespace SpinFire.UI.Graphics.Models.Markups.Selection
{
    public class SelectedCurveLineModel : SequenceOfScreenPointModel<Interactive2DCanvas, Interactive2DView>
    {
        private CurveLine2DGraphicsModel _lineGraphicsModel;
        private bool _disposed;

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            // Guards against a second Dispose call disposing the line model twice.
            if (_disposed == true)
                return;
            if (disposing)
                _lineGraphicsModel.Dispose();
            _disposed = true;

            base.Dispose(disposing);
        }
        #endregion

        #region SelectedScreenPointModel<Interactive2DCanvas, Interactive2DView> overrides
        public override bool Select(Interactive2DView interactive2DView, MouseStateData mouseStateData)
        {
            if (base.Select(interactive2DView, mouseStateData))
            {
                // With no clicks yet there is nothing to draw, so only the base result is
                // returned.
                if (SelectedWorldPoints.Count > 0)
                {
                    // Draw final version of line
                    Point[] points = new Point[SelectedWorldPoints.Count + 1];
                    // The extra slot duplicates the last click so that index Count exists for
                    // Highlight to move. For example, with 3 clicks the array holds 4 points:
                    // indices 0 to 2 are the clicks, and index 3 is the rubber-band end that
                    // starts on the third click.
                    SelectedWorldPoints.CopyTo(points, 0);
                    points[SelectedWorldPoints.Count] = SelectedWorldPoints[SelectedWorldPoints.Count - 1];

                    _lineGraphicsModel.IsVisible = true;

                    _lineGraphicsModel.DrawLine(points);
                }
                return true;
            }
            return false;
        }

        public override bool Highlight(Interactive2DView interactive2DView, MouseStateData mouseStateData)
        {
            if (base.Highlight(interactive2DView, mouseStateData))
            {
                // Show rubber band with cursor
                if (SelectedWorldPoints.Count > 0)
                {
                    // Replaces the trailing duplicate at index Count with the cursor position; if
                    // the cursor has no world point, the band stays where it was.
                    if (ScreenPointModel.WorldPoint != null)
                        _lineGraphicsModel.ReplacePoint((ulong)SelectedWorldPoints.Count, ScreenPointModel.WorldPoint.Value);
                }
                return true;
            }
            return false;
        }

        public override void SetPreviewLineWidth(float lineWidth, Line.SizeUnits sizeUnits = Line.SizeUnits.Pixels)
        {
            // Applies the given width with no end caps and a solid pattern to the preview line.
            _lineGraphicsModel.SetParameters(lineWidth, CapStyle.NoCap, CapStyle.NoCap, SpinFire.IO.Data.Markups.Shapes.LinePattern.SolidLine);
        }

        public override void Reset()
        {
            // The drawn line is removed before the base clears its points, so no stale polyline
            // remains visible.
            _lineGraphicsModel.RemoveLine();
            base.Reset();
        }
        #endregion

        /// <summary>
        /// SelectedCurveLineModel object constructor
        /// </summary>
        /// <param name="interactive2DCanvas">Interactive 2D canvas</param>
        /// <param name="highlightingSegmentKey">Unique help segment key.</param>
        public SelectedCurveLineModel(Interactive2DCanvas interactive2DCanvas, SegmentKey highlightingSegmentKey) : base(interactive2DCanvas, highlightingSegmentKey, true)
        {
            // Create Curve Line graphics model
            _lineGraphicsModel = new CurveLine2DGraphicsModel(interactive2DCanvas.Graphics2DModel, highlightingSegmentKey);
            // The line takes the canvas's markup line color at construction, so a later color
            // change on the canvas does not reach this model.
            _lineGraphicsModel.SetColor(interactive2DCanvas.Graphics2DModel.MarkupLineColor);   // Set color
        }
    }
}
