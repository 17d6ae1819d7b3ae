using HPS;
using SpinFire.Graphics.Models.Drawing;
using SpinFire.Graphics.Utilities;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Views;

namespace SpinFire.UI.Graphics.Operators.Focus
{
    /// <summary>
    /// Provides functionality to focus on a view (use toolbar button 'focus on view' to focus on current 2D View).
    /// </summary>
    public class FocusOnViewOperator : FocusOperator
    {
        /// <summary>
        /// Ends the focus operation.
        /// </summary>
        protected override void Stop()
        {
            // Stop only cancels focus when the operator sits on a 2D canvas; on any other canvas
            // it does nothing.
            Interactive2DCanvas canvas = _interactiveCanvas as Interactive2DCanvas;
            if (canvas != null)
            {
                canvas.CancelFocus();
            }
        }

        #region Operator Overrides

        /// <summary>
        /// Called when the left mouse button is pressed down.
        /// </summary>
        /// <param name="in_state">Struct containing information about the current mouse state, including the location the button was pressed at.</param>
        public override bool OnMouseDown(MouseState in_state)
        {
            // Get DrawingItemModel from screen
            DrawingItemModel drawing_item;
            // The casts assume the operator was built with a 2D canvas and view, which the
            // constructor types require.
            if (in_state.GetButtons().Left() && OperatorUtilities.SelectDrawingItem(((Interactive2DCanvas)_interactiveCanvas).Graphics2DModel, ((Interactive2DView)_interactiveView).Graphics2DView, (Point)in_state.GetLocation(), out drawing_item))
            {
                drawing_item.Focus();
                Stop();
                return true;
            }

            // A miss or a non-left button still returns true, so the click is consumed and not
            // passed to later operators.
            return true;
        }

        #endregion

        public FocusOnViewOperator(
            Caliburn.Micro.IEventAggregator events, 
            Interactive2DCanvas interactive2DCanvas, 
            Interactive2DView interactive2DView)
            : base(events, interactive2DCanvas, interactive2DView)
        {
            _informationMessageResourceKey = "PickViewYouWantToFocusOn";
        }
    }
}
