/*
 * Turns the camera to face along a surface normal picked in the 3D view. The operator owns a
 * private root segment, with selectability off, that holds the SelectedNormalOnSurfaceModel's
 * markup. OnViewAttached activates the model and includes that segment under the view's markups
 * segment. OnViewDetached undoes both, and _segmentAttached makes each side run once per pairing.
 * Mouse moves highlight the surface under the cursor. A left release that selects a point with a
 * normal focuses the camera on the two and cancels focus.
 */
using System;
using HPS;
using SpinFire.Graphics;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Models.Markups.Selection;
using SpinFire.UI.Graphics.Views;

namespace SpinFire.UI.Graphics.Operators.Focus
{
    /// <summary>
    /// Provides functionality to focus the camera to align [as overlook] on a 3D model surface normal
    /// </summary>
    public class FocusOnSurfaceNormalOperator : Focus3DOperator
    {
        /// <summary>
        /// Highlights and selects the point and normal, drawing into _segmentKey.
        /// </summary>
        private readonly SelectedNormalOnSurfaceModel _selectedNormalOnSurfaceModel;
        /// <summary>
        /// Root segment owned by this operator. The constructor turns selectability off for
        /// everything in it, so its markup is not picked back. Dispose releases it.
        /// </summary>
        private readonly SegmentKey _segmentKey;

        private bool _isDisposed;
        /// <summary>
        /// Created on attach. Deleting it on detach removes only the include, while the segment
        /// itself stays alive until Dispose.
        /// </summary>
        private IncludeKey _segmentKeyFocus;
        /// <summary>
        /// True between an attach and the matching detach; this stops a second attach from adding a
        /// duplicate include.
        /// </summary>
        private bool _segmentAttached;

        /// <summary>
        /// Releases all resources used by the operator.
        /// </summary>
        public override void Dispose()
        {
            // A repeated Dispose returns here, so the model and segment are released once.
            if (this._isDisposed)
            {
                return;
            }

            _selectedNormalOnSurfaceModel.Dispose();
            _segmentKey.Dispose();

            GC.SuppressFinalize(this);
            _isDisposed = true;

            base.Dispose();
        }

        /// <summary>
        /// Handles the mouse move.
        /// </summary>
        /// <param name="in_state">The state.</param>
        /// <returns></returns>
        public override bool OnMouseMove(MouseState in_state)
        {
            // When IsMouseTriggered is true for this state, the move is not highlighted and is
            // left unhandled.
            if (this.IsMouseTriggered(in_state))
            {
                return false;
            }

            _selectedNormalOnSurfaceModel.Highlight(
                this._interactive3DView,
                new MouseStateData((Point)in_state.GetLocation(), in_state.GetModifierKeys()));

            // Redraws so that the highlight change shows at once.
            _interactive3DView.Graphics3DView.Update();

            return false;
        }

        /// <summary>
        /// Handles the OnMouseUp event.
        /// </summary>
        /// <param name="mouseState">The mouse state.</param>
        /// <returns></returns>
        public override bool OnMouseUp(MouseState mouseState)
        {
            // The base handler runs first, for every button.
            base.OnMouseUp(mouseState);

            if (!mouseState.GetActiveEvent().CurrentButton.Left())
                return false;

            // Focus needs three things: Select must succeed, and both SelectionPoint and Normal
            // must hold values. If any is missing, the method returns false and the operator stays
            // active for another try.
            if (_selectedNormalOnSurfaceModel.Select(this._interactive3DView, new MouseStateData((Point)mouseState.GetLocation(), mouseState.GetModifierKeys())))
            {
                if (_selectedNormalOnSurfaceModel.SelectionPoint.HasValue)
                {
                    if (_selectedNormalOnSurfaceModel.Normal.HasValue)
                    {
                        // Passes the picked point and the surface normal, so the camera turns to
                        // look along that normal.
                        _interactive3DView.Graphics3DView.DoFocus(_selectedNormalOnSurfaceModel.SelectionPoint.Value, _selectedNormalOnSurfaceModel.Normal.Value);
                        _interactive3DCanvas.CancelFocus();
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Called when the View is attached to the operator manager.
        /// </summary>
        /// <param name="in_attached_view">View being attached.</param>
        public override void OnViewAttached(View in_attached_view)
        {
            base.OnViewAttached(in_attached_view);

            if (!_segmentAttached)
            {
                // The model is bound to the view before it is activated, and the include follows,
                // so the markup shows in this view.
                _selectedNormalOnSurfaceModel.OnViewAttached(_interactive3DView);
                _selectedNormalOnSurfaceModel.Activate();
                _segmentKeyFocus = _interactive3DView.Graphics3DView.MarkupsSegmentKey.IncludeSegment(_segmentKey);

                _segmentAttached = true;
            }
        }

        /// <summary>
        /// Called when the View is detached from the operator manager.
        /// </summary>
        /// <param name="in_detached_view">View being detached.</param>
        public override void OnViewDetached(View in_detached_view)
        {
            if (_segmentAttached)
            {
                _segmentAttached = false;

                // The include is removed before the model is deactivated and unbound. This is the
                // reverse of the attach order.
                _segmentKeyFocus.Delete();

                _selectedNormalOnSurfaceModel.Deactivate();
                _selectedNormalOnSurfaceModel.OnViewDetached(_interactive3DView);
            }

            base.OnViewDetached(in_detached_view);
        }

        public FocusOnSurfaceNormalOperator(Caliburn.Micro.IEventAggregator events, Interactive3DCanvas interactive3DCanvas, Interactive3DView interactive3DView)
            : base(events, interactive3DCanvas, interactive3DView)
        {
            // Each operator instance creates its own root segment here.
            _segmentKey = Database.CreateRootSegment();
            _segmentKey.GetSelectabilityControl().SetEverything(Selectability.Value.Off);

            // Passes the canvas, the private segment and false; markup from the model goes into
            // _segmentKey.
            _selectedNormalOnSurfaceModel = new SelectedNormalOnSurfaceModel(
                interactive3DCanvas,
                _segmentKey,
                false);

            _informationMessageResourceKey = "PickSurfaceNormalYouWantToFocusOn";
        }
    }
}
