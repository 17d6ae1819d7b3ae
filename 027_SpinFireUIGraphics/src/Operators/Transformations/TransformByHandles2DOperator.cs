/*
 * 2D variant of the handle-transform operator. When the base does not start a drag on a handle, it
 * picks a drawing item under the cursor and asks the model to start dragging it. The typed model
 * property keeps the base's generic _transformByHandlesModel in step with it. Attaching includes
 * the view's common 2D transform model in the view; detaching excludes it before the base
 * detaches.
 */
using HPS;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Drawing;
using SpinFire.Graphics.Utilities;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Models.Widgets.Transformations;
using SpinFire.UI.Graphics.Views;

namespace SpinFire.UI.Graphics.Operators.Transformations
{
    public class TransformByHandles2DOperator : TransformByHandlesOperator<Interactive2DCanvas, Interactive2DView>
    {
        private TransformByHandles2DModel _transformByHandles2DModel;
        public TransformByHandles2DModel TransformByHandles2DModel
        {
            get { return _transformByHandles2DModel; }
            set
            {
                // Assigning also replaces the base field, so both refer to the same model. Setting
                // the same instance again changes nothing.
                if (_transformByHandles2DModel != value)
                {
                    _transformByHandles2DModel = value;
                    _transformByHandlesModel = value;
                }
            }
        }

        private DrawingItemModel _drawingItem;

        public TransformByHandles2DOperator(Interactive2DCanvas interactive2DCanvas, Interactive2DView interactive2DView)
            : base(interactive2DCanvas, interactive2DView)
        {
        }

        public override bool OnMouseDown(MouseState in_state)
        {
            // A press on a handle is taken by the base. Only when that did not start a drag is
            // item selection tried.
            if (base.OnMouseDown(in_state))
                return true;

            // The right button never selects an item.
            if (in_state.GetButtons().Right())
                return false;

            if (OperatorUtilities.SelectDrawingItem(_interactiveCanvas.Graphics2DModel, _interactiveView.Graphics2DView, (Point)in_state.GetLocation(),
                out _drawingItem))
            {
                var windowPoint = in_state.GetLocation();
                var worldPoint = _interactiveView.GraphicsView.ConvertWindowPointToCoordinateSpace(
                    windowPoint, Coordinate.Space.World);

                // _dragging follows what StartDragging reports, but the press counts as handled
                // whenever an item was hit.
                _dragging = _transformByHandlesModel.StartDragging(worldPoint, _drawingItem);
                return true;
            }
            return false;
        }

        public override bool OnMouseUp(MouseState in_state)
        {
            if (base.OnMouseUp(in_state))
            {
                // The item reference is cleared only when the base reports that a drag was active
                // before the release.
                _drawingItem = null;
                return true;
            }
            return false;
        }

        public override void OnViewAttached(View in_attached_view)
        {
            base.OnViewAttached(in_attached_view);

            _interactiveView.CommonTransformByHandles2DModel.IncludeToView();
        }

        public override void OnViewDetached(View in_detached_view)
        {
            // The model is excluded before the base detaches, the reverse of the attach order.
            _interactiveView.CommonTransformByHandles2DModel.ExcludeFromView();

            base.OnViewDetached(in_detached_view);
        }
    }
}
