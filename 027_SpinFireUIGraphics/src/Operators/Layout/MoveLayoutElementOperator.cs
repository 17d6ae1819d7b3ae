/*
 * Drags a movable layout element with the left mouse button. Hover tracking in OnMouseMove keeps
 * _hasMouse equal to the element's hit test. A left press starts a drag only if the last move was
 * over the element. While dragging, each changed location repositions the element and refreshes
 * its canvas. Release returns true only if the element actually moved.
 */
using HPS;
using SpinFire.Graphics.Interfaces;
using SpinFire.UI.Graphics.Utilities;

namespace SpinFire.UI.Graphics.Operators.Layout
{
    public class MoveLayoutElementOperator : IMoveLayoutElementOperator
    {
        private readonly IMovableLayoutElement _element;
        private WindowPoint _lastPoint;
        private bool _hasMouse;
        private bool _mouseDown;
        private bool _elementHasUpdated;

        public MoveLayoutElementOperator(IMovableLayoutElement movableLayoutElement)
        {
            _element = movableLayoutElement;
        }

        public bool OnMouseDown(MouseEvent mouseEvent)
        {
            _elementHasUpdated = false;
            _mouseDown = false;

            if (mouseEvent.CurrentButton == MouseButtons.ButtonLeft())
            {
                _lastPoint = mouseEvent.Location;
                // The drag starts only if the last hover test hit the element, so a press with no
                // preceding move over it is ignored.
                _mouseDown = _hasMouse;
            }

            return _mouseDown;
        }

        public bool OnMouseMove(MouseEvent mouseEvent)
        {
            if (_mouseDown)
            {
                // When the left button is no longer reported, the drag state is ended, but this
                // move is still applied below and reported as handled.
                if (mouseEvent.CurrentButton != MouseButtons.ButtonLeft())
                    EndInteraction();

                var location = mouseEvent.Location;

                if (_lastPoint == location)
                    return true;

                _element.SetPosition(location);

                _element.GraphicsLayout.ViewControl.Canvas.Update(Window.UpdateType.Refresh);

                _elementHasUpdated = true;

                return true;
            }

            // When not dragging, the hit test result is kept for the next OnMouseDown and also
            // returned as the handled flag.
            return _hasMouse = _element.CheckPoint(mouseEvent.Location);
        }

        private bool EndInteraction()
        {
            _mouseDown = false;

            if (_elementHasUpdated)
            {
                _elementHasUpdated = false;
                return true;
            }

            return false;
        }

        public bool OnMouseUp(MouseEvent mouseEvent)
        {
            // True only when a drag was active and moved the element at least once.
            return _mouseDown && EndInteraction();
        }
    }
}
