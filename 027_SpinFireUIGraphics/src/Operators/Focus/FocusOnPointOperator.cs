using System;
using Caliburn.Micro;
using HPS;
using SpinFire.Graphics;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Models.Markups.Selection;
using SpinFire.UI.Graphics.Views;

namespace SpinFire.UI.Graphics.Operators.Focus
{
    /// <summary>
    /// Provides functionality to focus the camera on point of a 3D model using highlight operator on-screen.
    /// </summary>
    public class FocusOnPointOperator : Focus3DOperator
    {
        /// <summary>
        /// Highlights and picks vertices into a private segment that is shown only while the view
        /// is attached.
        /// </summary>
        private readonly SelectedVertexModel<Interactive3DCanvas, Interactive3DView> _selectedVertexModel;
        private readonly SegmentKey _segmentKey;

        private bool _isDisposed;
        private IncludeKey _segmentKeyFocus;
        private bool _segmentAttached;

        /// <summary>
        /// Releases all resources used by the operator.
        /// </summary>
        public override void Dispose()
        {
            // Dispose can be called more than once; only the first call releases the vertex model
            // and the segment.
            if (this._isDisposed)
            {
                return;
            }

            _selectedVertexModel.Dispose();
            _segmentKey.Dispose();

            GC.SuppressFinalize(this);
            _isDisposed = true;

            base.Dispose();
        }

        /// <summary>
        /// Called when the mouse is moved.
        /// </summary>
        /// <param name="in_state">The state of the mouse when the event was triggered.</param>
        public override bool OnMouseMove(MouseState in_state)
        {
            // Hover highlighting is skipped while the mouse is triggered, so nothing is
            // highlighted during a drag.
            if (this.IsMouseTriggered(in_state))
            {
                return false;
            }

            _selectedVertexModel.Highlight(
                this._interactive3DView,
                new MouseStateData((Point) in_state.GetLocation(), in_state.GetModifierKeys()));

            _interactive3DView.Graphics3DView.Update();

            return false;
        }

        /// <summary>
        /// Called when the mouse button is released.
        /// </summary>
        /// <param name="in_state">The state of the mouse when the event was triggered.</param>
        public override bool OnMouseUp(MouseState in_state)
        {
            base.OnMouseUp(in_state);

            // A point is focused only on left release with a vertex selected; a miss leaves the
            // operator active for another pick.
            if (in_state.GetActiveEvent().CurrentButton.Left() &&
                _selectedVertexModel.Select(_interactive3DView, new MouseStateData((Point)in_state.GetLocation(), in_state.GetModifierKeys())))
            {
                _interactive3DView.Graphics3DView.DoFocus(_selectedVertexModel.Point);
                _interactive3DView.CancelFocus();
                return true;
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

            // The flag makes attach run once, so the segment is never included twice under the
            // markups segment.
            if (!_segmentAttached)
            {
                _selectedVertexModel.OnViewAttached(_interactive3DView);
                _selectedVertexModel.Activate();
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
            // Teardown runs only after a matching attach; the include is deleted before the model
            // is deactivated.
            if (_segmentAttached)
            {
                _segmentAttached = false;

                _segmentKeyFocus.Delete();
                _interactive3DCanvas.Graphics3DModel.HideMeasurementPopup();

                _selectedVertexModel.Deactivate();
                _selectedVertexModel.OnViewDetached(_interactive3DView);
            }

            base.OnViewDetached(in_detached_view);
        }

        public FocusOnPointOperator(IEventAggregator events, Interactive3DCanvas interactive3DCanvas, Interactive3DView interactive3DView)
            : base(events, interactive3DCanvas, interactive3DView)
        {
            _segmentKey = Database.CreateRootSegment();
            // The helper segment is made unselectable so the vertex markers never get picked
            // themselves.
            _segmentKey.GetSelectabilityControl().SetEverything(Selectability.Value.Off);
            _selectedVertexModel = new SelectedVertexModel<Interactive3DCanvas, Interactive3DView>(
                interactive3DCanvas,
                _segmentKey,
                true);

            _informationMessageResourceKey = "PickPointYouWantToFocusOn";
        }
    }
}
