/*
 * Turns mouse presses in the 2D view into selection messages on the event aggregator instead of
 * changing the model directly. A markup under the cursor is tried first, then a drawing item, then
 * empty space. Ctrl keeps the existing selection because Unselect skips its clearing messages. A
 * right press adds to the selection when selection is triggered by the left button. Shift presses
 * are ignored.
 */
using Caliburn.Micro;
using HPS;
using SpinFire.Graphics;
using SpinFire.Graphics.Messages;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Views;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Models.Drawing;
using SpinFire.Graphics.Utilities;

namespace SpinFire.UI.Graphics.Operators.Selection
{
    /// <summary>
    /// Provides selection of drawing items and markups on a 2D model.
    /// </summary>
    public class ExtendedHighlight2DOperator : Operator
    {
        private readonly IEventAggregator _events;
        private readonly Interactive2DCanvas _interactiveCanvas;
        private readonly Interactive2DView _interactiveView;
        /// <summary>
        /// Copied from the view once, in the constructor; later changes on the view are not seen.
        /// </summary>
        private readonly MouseButtons _selectionTriggerMouseButtons;

        /// <summary>
        /// The markup found by the last press. A right press, when selection is triggered by the
        /// left button, does not replace a value that is already held.
        /// </summary>
        private MarkupModel _currentlySelectedMarkupModel;
        public MarkupModel CurrentlySelectedMarkupModel
        {
            get { return _currentlySelectedMarkupModel; }
            private set { _currentlySelectedMarkupModel = value; }
        }

        /// <summary>
        /// Unless Ctrl is held, publishes null drawing-item and markup selections, with
        /// cancelTransform passed through. The stored markup is always cleared.
        /// </summary>
        private void Unselect(MouseState mouseState, bool cancelTransform = true)
        {
            // Unselect all selected when ctrl has not been pressed.
            if (!mouseState.GetModifierKeys().Control())
            {
                _events.PublishOnUIThread(new DrawingItemSelectedMessage(null, false, cancelTransform));
                _events.PublishOnUIThread(new MarkupSelectedMessage(null, false, cancelTransform));
            }

            this.CurrentlySelectedMarkupModel = null;
        }

        /// <summary>
        /// Called when a mouse button is pressed down.
        /// </summary>
        /// <param name="in_state">Struct containing information about the current mouse state, including the location the button was pressed at.</param>
        public override bool OnMouseDown(MouseState in_state)
        {
            // Shift presses are left unhandled, for other operators.
            if (in_state.GetModifierKeys().Shift())
                return false;

            // True when the right button is down and Ctrl is not held; only empty-space handling
            // uses it.
            bool ctrl_pressed = !in_state.GetModifierKeys().Control() && in_state.GetButtons().Right();
            // True only when selection is triggered by the left button and the right button is
            // down.
            bool right_btn_is_pressed =  _selectionTriggerMouseButtons == MouseButtons.ButtonLeft() && in_state.GetButtons().Right();
            MarkupModel new_markup_item_found = OperatorUtilities.SelectMarkup(_interactiveCanvas.Graphics2DModel, _interactiveView.Graphics2DView, (Point)in_state.GetLocation(), true);
            // For example, if a right press stored markup A, a later right press over anything
            // keeps A, while a left press replaces it with whatever is found, null included.
            if (this.CurrentlySelectedMarkupModel == null || !right_btn_is_pressed)
                this.CurrentlySelectedMarkupModel = new_markup_item_found;

            if (new_markup_item_found != null)
            {
                // On a right press over a markup that is not highlighted, the stored markup is
                // published with KeepCurrentSelection set. That may be an earlier markup, not the
                // one just found.
                if (!new_markup_item_found.IsHighlighted & right_btn_is_pressed)
                {
                    // Select currently selected model if right button is pushed and no item was highlighted.
                    // However if we are currently holding the CurrentlySelectedMarkupModel by a previously right down, use it.
                    _events.PublishOnUIThread(new MarkupSelectedMessage(this.CurrentlySelectedMarkupModel) { KeepCurrentSelection = true });
                    return true;
                }
                else
                {
                    if (right_btn_is_pressed == false)
                    {
                        // A left press clears other selections first (unless Ctrl is held) without
                        // cancelling the transform, so this markup replaces them.
                        Unselect(in_state, false);
                    }
                    _events.PublishOnUIThread(new MarkupSelectedMessage(new_markup_item_found) { KeepCurrentSelection = right_btn_is_pressed });
                    return true;
                }
            }

            DrawingItemModel selected_model;
            // Drawing items are tried only when no markup was under the cursor.
            if (OperatorUtilities.SelectDrawingItem(_interactiveCanvas.Graphics2DModel, _interactiveView.Graphics2DView, (Point)in_state.GetLocation(), out selected_model))
            {
                if (!selected_model.IsHighlighted & right_btn_is_pressed)
                {
                    // Select currently selected model if right button is pushed and no item was highlighted.
                    _events.PublishOnUIThread(new DrawingItemSelectedMessage(selected_model) { KeepCurrentSelection = true });
                    return true;
                }
                else
                {
                    if (right_btn_is_pressed == false)
                    {
                        Unselect(in_state, false);
                    }
                    _events.PublishOnUIThread(new DrawingItemSelectedMessage(selected_model) { KeepCurrentSelection = right_btn_is_pressed });
                    return true;
                }
            }

            // Nothing was hit, so any transform by handles is cancelled before the selection is
            // cleared.
            _interactiveView.CancelTransformByHandles(false);

            // Without a right press free of Ctrl, the press clears the selection and is left
            // unhandled. With one, the graphics view itself is reported as selected and the press
            // is consumed.
            if (!ctrl_pressed)
            {
                Unselect(in_state, true);
                return false;
            }

            Unselect(in_state, true);
            _events.PublishOnUIThread(new GraphicsViewSelectedMessage(true));

            return true;
        }

        public ExtendedHighlight2DOperator(IEventAggregator events, Interactive2DCanvas interactive2DCanvas, Interactive2DView interactive2DView)
        {
            // Decides whether right presses count as additive selection in OnMouseDown.
            _selectionTriggerMouseButtons = interactive2DView.SelectionTriggerMouseButtons;

            _events = events;
            _interactiveCanvas = interactive2DCanvas;
            _interactiveView = interactive2DView;
        }
    }
}
