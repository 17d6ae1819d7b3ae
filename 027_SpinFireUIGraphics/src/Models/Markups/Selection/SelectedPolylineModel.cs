/*
 * Draws the rubber-band preview for a polyline picked as a sequence of screen points. After each
 * accepted click, one line through all selected world points is redrawn. While the mouse moves, a
 * second line joins the last selected point to the current hover point, and for a closed polyline
 * a third line joins the first selected point to that hover point. All lines use the canvas markup
 * line color and start 2 pixels wide. The closure line exists only when isClosed is set, so every
 * use of it is guarded by _isClosed.
 */
using System.Collections.Generic;
using HPS;
using SpinFire.Graphics;
using SpinFire.Graphics.Models.Markups.Graphics;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Views;
using SpinFire.Visualize;

namespace SpinFire.UI.Graphics.Models.Markups.Selection
{
    public class SelectedPolylineModel<TInteractiveCanvas, TInteractiveView> : SequenceOfScreenPointModel<TInteractiveCanvas, TInteractiveView>
            where TInteractiveCanvas : InteractiveCanvas where TInteractiveView : InteractiveView
    {
        /// <summary>
        /// Line through every selected point so far, redrawn in full after each accepted click.
        /// </summary>
        private readonly UniversalLineModel _firstPointsConnectionLineBackground;
        /// <summary>
        /// Segment from the last selected point to the hover point, redrawn on every mouse move.
        /// </summary>
        private readonly UniversalLineModel _lastPointsConnectionLine;
        /// <summary>
        /// Stays null for an open polyline, so it is only touched inside _isClosed checks.
        /// </summary>
        private readonly UniversalLineModel _closureLine;

        private readonly bool _isClosed;

        private bool _isDisposed;

        protected override void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                if (disposing)
                {
                    _firstPointsConnectionLineBackground.Dispose();
                    _lastPointsConnectionLine.Dispose();
                    if (_isClosed)
                        _closureLine.Dispose();
                }
                _isDisposed = true;

                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// The line is redrawn only when the base class accepts the click, using an array copy of
        /// SelectedWorldPoints. For example, three accepted clicks give a two-segment line through
        /// three points.
        /// </summary>
        public override bool Select(TInteractiveView interactiveView, MouseStateData mouseStateData)
        {
            if (base.Select(interactiveView, mouseStateData))
            {
                _firstPointsConnectionLineBackground.SetVisible(true);

                var worldPoints = SelectedWorldPoints.ToArray();
                _firstPointsConnectionLineBackground.Draw(worldPoints);
                return true;
            }

            return false;
        }

        public override bool Highlight(TInteractiveView interactiveView, MouseStateData mouseStateData)
        {
            // Requires at least one selected point, because the first and last points are read
            // from the list. With exactly one point both ends are that point, so the hover segment
            // and the closure segment lie on top of each other.
            if (base.Highlight(interactiveView, mouseStateData) && SelectedWorldPoints.Count > 0)
            {
                // Draw final positions for the persistent line and the closure line
                if (ScreenPointModel.WorldPoint != null)
                {
                    Point firstPoint = SelectedWorldPoints[0];
                    Point lastPoint = SelectedWorldPoints[SelectedWorldPoints.Count - 1];
                    Point worldPoint = (Point)ScreenPointModel.WorldPoint;
                    Point[] points = new Point[2] { lastPoint, worldPoint };
                    
                    _lastPointsConnectionLine.Draw(points);
                    _lastPointsConnectionLine.SetVisible(true);

                    if (_isClosed)
                    {
                        Point[] anotherPoints = new Point[2] { firstPoint, worldPoint };
                        _closureLine.Draw(anotherPoints);
                        _closureLine.SetVisible(true);
                    }
                }

                // Returns true even when the hover has no world point and nothing new was drawn.
                return true;
            }

            return false;
        }

        /// <summary>
        /// Applies the same width and units to every preview line, replacing the 2-pixel default
        /// set in the constructor.
        /// </summary>
        public override void SetPreviewLineWidth(float lineWidth, Line.SizeUnits sizeUnits = Line.SizeUnits.Pixels)
        {
            _firstPointsConnectionLineBackground.SetWeight(lineWidth, sizeUnits);
            _lastPointsConnectionLine.SetWeight(lineWidth, sizeUnits);
            if (_isClosed)
                _closureLine.SetWeight(lineWidth, sizeUnits);
        }

        /// <summary>
        /// Removes the drawn lines first, then lets the base class reset its own sequence state.
        /// </summary>
        public override void Reset()
        {
            _firstPointsConnectionLineBackground.Remove();
            _lastPointsConnectionLine.Remove();
            if (_isClosed)
                _closureLine.Remove();

            base.Reset();
        }

        /// <summary>
        /// The markup color is converted to RGBA once and shared by all lines. Snapping is passed
        /// straight to the base class and is off by default.
        /// </summary>
        public SelectedPolylineModel(TInteractiveCanvas interactiveCanvas, SegmentKey highlightingSegmentKey, bool isClosed = false, bool isSnappingEnabled = false) : base(interactiveCanvas, highlightingSegmentKey, isSnappingEnabled)
        {
            _isClosed = isClosed;
            RGBAColor interactiveCanvasMarkupLineColor = SpinFire.Graphics.Utilities.ColorUtilities.RGBAColorFromColor(interactiveCanvas.GraphicsModel.MarkupLineColor);

            _firstPointsConnectionLineBackground = new UniversalLineModel(HighlightingSegmentKey);
            _firstPointsConnectionLineBackground.SetLineColor(interactiveCanvasMarkupLineColor);
            _firstPointsConnectionLineBackground.SetWeight(2f, Line.SizeUnits.Pixels);

            _lastPointsConnectionLine = new UniversalLineModel(HighlightingSegmentKey);
            _lastPointsConnectionLine.SetLineColor(interactiveCanvasMarkupLineColor);
            _lastPointsConnectionLine.SetWeight(2f, Line.SizeUnits.Pixels);

            if (_isClosed)
            {
                _closureLine = new UniversalLineModel(HighlightingSegmentKey);
                _closureLine.SetLineColor(interactiveCanvasMarkupLineColor);
                _closureLine.SetWeight(2f, Line.SizeUnits.Pixels);
            }
        }
    }
}
