/*
 * Generic base for operators that transform geometry by dragging handle markers, typed by canvas
 * and view. A press other than a right click picks the marker under the cursor and asks
 * _transformByHandlesModel to start dragging from that point in world space. Each later move
 * either feeds the model while dragging or reports hover over markers, redrawing only when the
 * model asks. A release with the left button no longer down ends the drag through DoneDragging.
 * Subclasses must set _transformByHandlesModel before a press arrives.
 */
using HPS;
using SpinFire.UI.Graphics.Models.Markups.Selection;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Models.Widgets.Transformations;
using SpinFire.UI.Graphics.Utilities;
using SpinFire.UI.Graphics.Views;

namespace SpinFire.UI.Graphics.Operators.Transformations
{
    public abstract class TransformByHandlesOperator<TInteractiveCanvas, TInteractiveView> : DragOperator
        where TInteractiveCanvas : InteractiveCanvas
        where TInteractiveView : InteractiveView
    {
        protected readonly TInteractiveCanvas _interactiveCanvas;
        protected readonly TInteractiveView _interactiveView;

        protected TransformByHandlesModel<TInteractiveCanvas, TInteractiveView> _transformByHandlesModel;

        protected TransformByHandlesOperator(TInteractiveCanvas interactiveCanvas,
            TInteractiveView interactiveView)
        {
            _interactiveCanvas = interactiveCanvas;
            _interactiveView = interactiveView;
            _dragging = false;
        }

        public override bool OnMouseDown(MouseState in_state)
        {
            base.OnMouseDown(in_state);

            // A press during an active drag does not restart it. The model's return value decides
            // whether this press begins a drag.
            if (!in_state.GetButtons().Right() && !_dragging)
            {
                var windowPoint = in_state.GetLocation();
                var selectedHandle = SpinFire.Graphics.Utilities.OperatorUtilities.SelectMarker(_interactiveView.GraphicsView, windowPoint);
                var point = _interactiveView.GraphicsView.ConvertWindowPointToCoordinateSpace(windowPoint, Coordinate.Space.World);

                _dragging = _transformByHandlesModel.StartDragging(point, selectedHandle);
                if (_dragging)
                {
                    _interactiveView.GraphicsView.Update();
                }
            }

            // The result tells the caller whether a drag began.
            return _dragging;
        }

        public override bool OnMouseMove(MouseState in_state)
        {
            base.OnMouseMove(in_state);

            var updateTime = System.DateTime.Now.Ticks;
            // A move within the minimum interval of the last processed one is dropped. It is
            // reported as handled unless the right button is down.
            if (_lastUpdateTime != 0)
            {
                if ((updateTime - _lastUpdateTime) < OperatorUtilities.MinimumTicksBetweenUpdates)
                    return !in_state.GetButtons().Right();
            }

            var point = in_state.GetLocation();
            // An unchanged position does nothing; the result still reports whether a drag is
            // active.
            if (_lastWindowPoint == point)
                return _dragging;

            bool update;
            if (_dragging)
            {
                update = _transformByHandlesModel.OnMouseMove(_interactiveView,
                       new MouseStateData(point, in_state.GetModifierKeys()));
            }
            else
            {
                var selectedHandles = SpinFire.Graphics.Utilities.OperatorUtilities.SelectMarker(_interactiveView.GraphicsView, point);
                // With no model assigned, the comparison with true makes hover count as no update.
                update = _transformByHandlesModel?.OnMouseOver(selectedHandles, _interactiveView) == true;
            }

            if (update)
            {
                // The model chooses between a blocking redraw and a deferred one.
                if (_transformByHandlesModel.IsSynchronousUpdateRequired)
                    _interactiveView.GraphicsView.SynchronousUpdate();
                else
                    _interactiveView.GraphicsView.Update();
            }

            _lastWindowPoint = point;
            // Only moves that got past both early returns advance the throttle time and last
            // position.
            _lastUpdateTime = updateTime;

            return _dragging;
        }

        public override bool OnMouseUp(MouseState in_state)
        {
            var result = _dragging;

            // The drag ends only when the left button is no longer reported. The returned value is
            // the dragging state from before this release.
            if (!in_state.GetButtons().Left() && _dragging)
            {
                _transformByHandlesModel.DoneDragging();
                _dragging = false;
                _interactiveView.GraphicsView.Update();
            }

            return result;
        }
    }
}
