/*
 * Drives zoom and pan for one graphics view from mouse drags. A left drag zooms by the vertical
 * movement through DragZoom, or pans when Shift is held. A middle drag pans. Releasing the left
 * button records a camera transaction. The grid is updated on every move.
 */
using HPS;
using SpinFire.Graphics;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Utilities;
using SpinFire.UI.Graphics.Views;
using System;

namespace SpinFire.UI.Graphics.Operators.Camera
{
    /// <summary>
    /// Override of the default zoom operator, which adds a pan capability by scrolling with the mouse + shift key.
    /// </summary>
    public class ExtendedZoomOperator : Operator
    {
        #region Private Fields

        private readonly InteractiveView _interactiveView;
        /// <summary>
        /// Last position seen, updated at the end of every move and on a left press; both pans and
        /// drag zoom measure from it.
        /// </summary>
        private WindowPoint _previousMousePosition;

        #endregion Private Fields

        #region Public Constructors

        public ExtendedZoomOperator(InteractiveView interactiveView)
        {
            _interactiveView = interactiveView;
        }

        #endregion Public Constructors

        #region Public Methods
        /// <summary>
        /// Only a left press sets the starting position. Right presses are left unconsumed.
        /// </summary>
        public override bool OnMouseDown(MouseState in_state)
        {
            base.OnMouseDown(in_state);

            if (in_state.GetButtons().Left())
            {
                _previousMousePosition = in_state.GetLocation();
            }
            return !in_state.GetButtons().Right();
        }
        public override bool OnMouseUp(MouseState in_state)
        {
            if (in_state.GetActiveEvent().CurrentButton.Left())
            {
                _interactiveView.GraphicsView.GraphicsModel.AddCameraTransaction();
            }
            return base.OnMouseUp(in_state);
        }

        public override bool OnMouseMove(MouseState in_state)
        {
            base.OnMouseMove(in_state);

            // Runs on every move, even one that changes nothing.
            _interactiveView.GraphicsView.GridModel.ZoomUpdate();

            var mousePosition = in_state.GetLocation();

            // Left-drag zoom and pan only act while the cursor is inside the view's -1 to 1 window
            // range.
            if (in_state.GetButtons().Left() && Math.Abs(mousePosition.x) < 1 && Math.Abs(mousePosition.y) < 1)
            {
                if (in_state.GetModifierKeys().Shift())
                {
                    // The names are swapped: endingPosition is the previous point, and the
                    // resulting vector (previous minus current) matches the middle-button pan.
                    Point endingPosition = _interactiveView.GraphicsView.GetWorldPointFromWindowPoint(_previousMousePosition);

                    Point startingPosition = _interactiveView.GraphicsView.GetWorldPointFromWindowPoint(mousePosition);

                    Vector pan_vector = endingPosition - startingPosition;

                    _interactiveView.GraphicsView.PanBy(pan_vector, true);
                }

                else
                {
                    // DragZoom updates _previousMousePosition through ref, and the assignment
                    // below sets it to the current position afterward.
                    OperatorUtilities.DragZoom(in_state.GetLocation(), ref _previousMousePosition, _interactiveView.GraphicsView);
                }
            }
            else if (in_state.GetButtons().Middle())
            {
                Point _start_pt = _interactiveView.GraphicsView.GetWorldPointFromWindowPoint(_previousMousePosition);
                Point _end_pt = _interactiveView.GraphicsView.GetWorldPointFromWindowPoint(in_state.GetLocation());
                _interactiveView.GraphicsView.PanBy(_start_pt - _end_pt, true);
            }

            _previousMousePosition = mousePosition;

            // Only left-button moves are consumed.
            return in_state.GetButtons().Left();
        }

        #endregion Public Methods
    }
}
