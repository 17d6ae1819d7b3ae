/*
 * Draws a rubber-band rectangle while the mouse is dragged. Mouse down creates a markup subsegment
 * under the view's segment, stores the start point and draws. Each move redraws the closed outline
 * plus a plus-shaped marker at its centre. Moves are throttled by
 * OperatorUtilities.MinimumTicksBetweenUpdates and skipped when the pointer has not moved. Mouse
 * up deletes the subsegment. Subclasses can read _p1 and call EndInteraction.
 */
using System;
using HPS;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Utilities;
using SpinFire.UI.Graphics.Views;
using Window = HPS.Window;
using FrameworkPoint = System.Windows.Point;
using FrameworkVector = System.Windows.Vector;


namespace SpinFire.UI.Graphics.Operators
{
    public class RectangleOperator : DragOperator
    {
        protected readonly InteractiveCanvas _interactiveCanvas;
        protected readonly InteractiveView _interactiveView;
        
        private const string MarkupSubsegmentName = "PellenixRectangle";
        private SegmentKey _markupSubsegment;

        /// <summary>
        /// Start corner in window coordinates, set on mouse down and held for the whole drag.
        /// </summary>
        protected Point _p1;
        
        public RectangleOperator(InteractiveCanvas interactiveCanvas, InteractiveView interactiveView)
        {
            _interactiveCanvas = interactiveCanvas;
            _interactiveView = interactiveView;
            _dragging = false;
        }

        private void CreateMarkupSubsegment()
        {
            _markupSubsegment = _interactiveView.GraphicsView.SegmentKey.Subsegment(MarkupSubsegmentName);

            // Only lines, markers and edges are visible; faces and cutting sections are hidden, so
            // the outline is never filled or cut.
            _markupSubsegment.GetVisibilityControl()
                .SetLines(true)
                .SetMarkers(true)
                .SetFaces(false)
                .SetEdges(true)
                .SetCuttingSections(false);

            var color = new RGBAColor(1.0f, 0.0f, 0.0f, 1.0f);
            _markupSubsegment.GetMaterialMappingControl()
                .SetLineColor(color)
                .SetMarkerColor(color);

            _markupSubsegment.GetMarkerAttributeControl().SetSymbol("plus").SetSize(2.0f);
            // The overlay setting draws the markup above the model geometry.
            _markupSubsegment.GetDrawingAttributeControl().SetOverlay(HPS.Drawing.Overlay.Default);
        }

        private void CreateRectangle(WindowPoint p2, out Point[] p, out Point midP)
        {
            // Five window-space corners, the last repeating the first so the polyline closes. For
            // example, _p1=(-0.5,0.5) and p2=(0.5,-0.5) give (-0.5,0.5), (-0.5,-0.5), (0.5,-0.5),
            // (0.5,0.5), (-0.5,0.5).
            p = new[]
            {
                new Point(_p1.x, _p1.y, 0.0f),
                new Point(_p1.x, p2.y, 0.0f),
                new Point(p2.x, p2.y, 0.0f),
                new Point(p2.x, _p1.y, 0.0f),
                new Point(_p1.x, _p1.y, 0.0f)
            };

            // Converted to world space into the same array variable. The midpoint is taken
            // afterwards from diagonal corners 0 and 2, so the marker lands at the rectangle's
            // centre in world coordinates.
            _interactiveView.GraphicsView.KeyPath.ConvertCoordinate(
                Coordinate.Space.Window, p,
                Coordinate.Space.World, out p);

            midP = Point.Midpoint(p[0], p[2]);
        }

        private void DrawLines(WindowPoint point)
        {
            // Flush removes the previous outline and marker so only one rectangle is ever shown.
            _markupSubsegment.Flush();

            CreateRectangle(point, out Point[] p, out Point midP);
            _markupSubsegment.InsertLine(p);
            _markupSubsegment.InsertMarker(midP);

            _interactiveView.GraphicsView.Update();
        }

        private void StartInteraction(WindowPoint p)
        {
            CreateMarkupSubsegment();
            _p1 = p;
            DrawLines(p);
            
            _dragging = true;
        }

        protected void EndInteraction()
        {
            _dragging = false;
            // The null check lets EndInteraction be called when no markup segment exists.
            if (_markupSubsegment != null)
            {
                _markupSubsegment.Delete();
                _markupSubsegment.Dispose();
                _markupSubsegment = null;
            }

            _interactiveView.GraphicsView.Update();
        }
        
        public override bool OnMouseDown(MouseState in_state)
        {
            base.OnMouseDown(in_state);

            // Zero disables the throttle check, so the first move after a press draws at once.
            _lastUpdateTime = 0;
            _lastWindowPoint = in_state.GetLocation();

            StartInteraction(_lastWindowPoint);

            return true;
        }

        public override bool OnMouseMove(MouseState in_state)
        {
            base.OnMouseMove(in_state);

            if (!_dragging)
                return false;

            // DateTime ticks are 100 ns each. A move arriving sooner than the minimum after the
            // last drawn move is dropped but still reported as handled.
            if (_lastUpdateTime != 0)
            {
                if ((DateTime.Now.Ticks - _lastUpdateTime) < OperatorUtilities.MinimumTicksBetweenUpdates)
                    return true;
            }

            var p2 = in_state.GetLocation();
            if (_lastWindowPoint == p2)
                return true;
            
            DrawLines(in_state.GetLocation());
            
            _lastUpdateTime = DateTime.Now.Ticks;
            _lastWindowPoint = p2;
            
            return true;
        }
        public override bool OnMouseUp(MouseState in_state)
        {
            base.OnMouseUp(in_state);
            EndInteraction();

            return true;
        }
    }
}
