/*
 * Pans one graphics view by the world-space difference between successive mouse positions while
 * the left or middle button is dragged. Control with the left button switches the same drag to
 * drag zoom. The markup area handler sees every press, move and release first and can consume a
 * move. While the view's magnifying glass is active, presses and moves are ignored. Releasing the
 * left button records a camera transaction. IsDragging reports whether the left-button drag has
 * left its start point.
 */
using HPS;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Views;
using SpinFire.Graphics;
using SpinFire.Graphics.Utilities;

namespace SpinFire.UI.Graphics.Operators.Camera
{
    /// <summary>
    /// Override of the HOOPS pan operator which restricts the GraphicsView panning to a view-level, instead of a canvas-level.
    /// Fixes an issue where, if there are multiple stacked views, the last GraphicsView operator will always manipulate the camera by default.
    /// In addition, drag-zoom has been enabled to standardize mouse control behavior
    /// </summary>
    public class ExtendedPanOperator : Operator
    {
        #region Private Fields

        private readonly InteractiveView _interactiveView;
        /// <summary>
        /// Taken from the view's selection trigger buttons; when that is the left button,
        /// OnMouseDown leaves left presses unconsumed so selection can take them.
        /// </summary>
        private readonly MouseButtons _panMouseButton;
        private readonly MarkupAreaSizeOperatorHandler _markupAreaSizeOperatorHandler;

        #endregion Private Fields

        #region Private Properties

        private WindowPoint _previousMousePosition;
        private WindowPoint _eventStartPosition;
        /// <summary>
        /// True while the current drag is in Control drag-zoom mode, so the switch into and out of
        /// that mode is handled once.
        /// </summary>
        private bool _keyPress;
        public bool IsDragging { get; private set; }

        #endregion Private Properties

        #region Constructor

        /// <summary>
        /// The markup area handler is created only when a canvas is given; a canvas that is not an
        /// Interactive3DCanvas hands it a null model.
        /// </summary>
        public ExtendedPanOperator(InteractiveCanvas interactiveCanvas, InteractiveView interactiveView)
        {
            _panMouseButton = interactiveView.SelectionTriggerMouseButtons;
            if (interactiveCanvas != null)
            {
                _markupAreaSizeOperatorHandler = new MarkupAreaSizeOperatorHandler((interactiveCanvas as Interactive3DCanvas)?.Graphics3DModel);
            }
            _interactiveView = interactiveView;
        }

        #endregion Constructors

        #region Public Methods
        public override bool OnMouseDown(MouseState in_state)
        {
            // The handler is told of the press before the magnifying-glass check, so it tracks
            // presses even while the glass is active.
            _markupAreaSizeOperatorHandler?.HandleMouseDown(in_state.GetLocation());
            if (_interactiveView.IsMagnifyingGlassActive)
            {
                return false;
            }
            _previousMousePosition = in_state.GetLocation();
            _eventStartPosition = _previousMousePosition;
            _keyPress = false;
            IsDragging = false;
            return in_state.GetButtons().Left() && _panMouseButton != MouseButtons.ButtonLeft();
        }

        public override bool OnMouseMove(MouseState in_state)
        {
            // A false result from the handler means it is using the move, so the event is consumed
            // without panning.
            if (_markupAreaSizeOperatorHandler != null && !_markupAreaSizeOperatorHandler.HandleMouseMove(in_state.GetLocation()))
            {
                return true;
            }

            if (_interactiveView.IsMagnifyingGlassActive)
            {
                return true;
            }
            var mousePosition = in_state.GetLocation();

            // Any left-button move away from the press point counts as dragging; returning to that
            // exact point clears it again.
            IsDragging = in_state.GetButtons().Left() && _eventStartPosition != mousePosition;

            if (in_state.GetModifierKeys().Control() && in_state.GetButtons().Left())
            {
                // Perform drag zoom.

                if (!_keyPress)
                {
                    // Ends the pan portion of the drag once, recording a camera transaction for a
                    // left button and clearing IsDragging, before drag zoom takes over.
                    OnMouseUp(in_state);
                    _keyPress = true;
                }
                // DragZoom updates _previousMousePosition through ref as it zooms.
                OperatorUtilities.DragZoom(mousePosition, ref _previousMousePosition, _interactiveView.GraphicsView);
                return true;
            }

            if (_keyPress)
            {
                // After Control is released, this re-bases the start and previous positions at the
                // current point, so panning resumes without a jump. No pan is applied on this
                // event.
                OnMouseDown(in_state);
                _keyPress = false;
            }
            // Using middle - mouse panning
            else if (in_state.GetButtons().Middle() || in_state.GetButtons().Left())
            {
                // Both positions are converted to world points in the same view, and panning by
                // start minus end moves the scene with the cursor.
                Point _start_pt = _interactiveView.GraphicsView.GetWorldPointFromWindowPoint(_previousMousePosition);
                Point _end_pt = _interactiveView.GraphicsView.GetWorldPointFromWindowPoint(mousePosition);
                _interactiveView.GraphicsView.PanBy(_start_pt - _end_pt, true);
            }

            _previousMousePosition = mousePosition;
            // Only left-button moves are consumed; middle-button panning still lets other
            // operators see the event.
            return in_state.GetButtons().Left();
        }

        public override bool OnMouseUp(MouseState in_state)
        {
            _markupAreaSizeOperatorHandler?.HandleMouseUp();
            if (in_state.GetActiveEvent().CurrentButton.Left())
            {
                _interactiveView.GraphicsView.GraphicsModel.AddCameraTransaction();
            }
            // Returns whether a drag happened, so a click without movement is not consumed, and
            // resets the flag for the next press.
            var isDragging = IsDragging;
            IsDragging = false;
            return isDragging;
        }

        #endregion Public Methods
    }
}
