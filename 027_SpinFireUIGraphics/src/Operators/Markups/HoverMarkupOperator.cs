using HPS;
using SpinFire.Common.Utilities;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Utilities;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Views;

namespace SpinFire.UI.Graphics.Operators.Markups
{
    /// <summary>
    /// Implements the operator that handles mouse move and displays a HTML comment popup window
    /// when the mouse hover a markup for 300ms
    /// </summary>
    public class HoverMarkupOperator : Operator
    {
        /// <summary>
        /// The delay is in the same units as the event timestamps, and it is compared against the
        /// time since the last mouse move.
        /// </summary>
        private const double HOVER_TIME = 300.0;
        private WindowPoint _lastMouseLocationSaved;
        private double _hoverStartTime;
        private MarkupModel _currentHoverMarkup;
        private readonly InteractiveCanvas _interactiveCanvas;
        private readonly InteractiveView _interactiveView;

        protected InteractiveCanvas InteractiveCanvas
        {
            get { return _interactiveCanvas; }
        }

        protected InteractiveView InteractiveView
        {
            get { return _interactiveView; }
        }

        /// <summary>
        /// Handle left mouse button down
        /// </summary>
        /// <param name="mouseState">Mouse state that includes details of the event that was triggered</param>
        /// <returns>True if the operator is complete and done with its purpose (causes it to unhook), else false</returns>
        public override bool OnMouseDown(MouseState mouseState)
        {
            // A left press cancels any pending hover check and hides a popup that is already open,
            // so the popup never covers a click or drag.
            base.OnMouseDown(mouseState);
            //user mouse down reset hover start time if any, hide comment window
            if (mouseState.GetButtons().Left())
            {
                _hoverStartTime = 0;
                if (_currentHoverMarkup != null)
                {
                    _currentHoverMarkup = null;
                    _interactiveCanvas.GraphicsModel.UpdateCommentPopup(false, null, 0, 0);
                }
            }

            return false;
        }

        /// <summary>
        /// Handle OnTimerTick() when the mouse hovers over markup to show HTML popup window
        /// </summary>
        /// <param name="in_event">The timer tick event</param>
        /// <returns>Returns true if the operation is completed</returns>
        public override bool OnTimerTick(TimerTickEvent in_event)
        {
            // Zero means no pending hover. The check against 1 rather than 0 also treats
            // timestamps below one as unset.
            base.OnTimerTick(in_event);

            //if hover timer value is not set, return
            if (_hoverStartTime < 1f)
                return false;
            
            //if mouse hasn't been hovering for 300ms, return
            if (in_event.GetTimeStamp() - _hoverStartTime < HOVER_TIME)
                return false;

            //reset hover timer
            _hoverStartTime = 0;

            //user hovered for more than 300ms, check for markup at mouse location
            MarkupModel markup = OperatorUtilities.SelectMarkup(InteractiveCanvas.GraphicsModel, InteractiveView.GraphicsView, _lastMouseLocationSaved, false);
            if (markup != null) // mouse hover over a markup
            {                
                //if it is a new markup other than the last one the user hovered
                if (_currentHoverMarkup != markup)
                {
                    _currentHoverMarkup = markup;

                    //if markup has comment, show the comment popup window
                    if (_currentHoverMarkup.HasComments)
                    {

                        //first try to use the markup's right bottom corner, if it isn't available, use the mouse pointer coordinate to show popup window
                        Point popupPopint;
                        // If the corner cannot be found, the popup is placed 15 by 10 pixels from
                        // the pointer so that it does not sit under the cursor.
                        if (!markup.GetBottomRightCorner(InteractiveView.GraphicsView, out popupPopint, true))
                        {
                            InteractiveView.GraphicsView.KeyPath.ConvertCoordinate(Coordinate.Space.Window, _lastMouseLocationSaved, Coordinate.Space.Pixel, out popupPopint);
                            popupPopint.x += 15.0f;
                            popupPopint.y += 10.0f;
                        }

                        var pointScreen = new System.Drawing.Point((int)popupPopint.x, (int)popupPopint.y);
                        // The conversion to screen coordinates goes through the view control, so
                        // it runs on the UI thread. The timer callback may not be on that thread.
                        var point = TaskUtilities.ExecuteOnUIThread(() => _interactiveCanvas.GraphicsModel.ViewControl.PointToScreen(pointScreen));
                    
                        _interactiveCanvas.GraphicsModel.UpdateCommentPopup(true, _currentHoverMarkup.Comments, point.X, point.Y);
                        
                    }
                    else
                    {
                        _interactiveCanvas.GraphicsModel.UpdateCommentPopup(false, null, 0, 0);
                    }
                }
            }
            else if (_currentHoverMarkup != null) //mouse hover not over any markup
            {
                // The popup is hidden only when one was showing for a markup, which avoids
                // repeated hide calls.
                _currentHoverMarkup = null;
                _interactiveCanvas.GraphicsModel.UpdateCommentPopup(false, null, 0, 0);      //hide popup window if any
            }

            return false;
        }

        /// <summary>
        /// Handle OnMouseMove
        /// when the mouse move, save the mouse location and the hover start time
        /// </summary>
        /// <param name="mouseState">Mouse state that includes details of the event that was triggered</param>
        /// <returns>True if the operator is complete and done with its purpose (causes it to unhook), else false</returns>
        public override bool OnMouseMove(MouseState mouseState)
        {
            base.OnMouseMove(mouseState);
            _lastMouseLocationSaved = mouseState.GetLocation();
            // Every move restarts the hover timer, so the popup appears only after the mouse has
            // been still for HOVER_TIME.
            _hoverStartTime = mouseState.GetActiveEvent().GetTimeStamp();
            return false;
        }

        /// <summary>
        /// Handle OnMouseLeave mouse event so that markup can be hovered on again
        /// </summary>
        /// <param name="mouseState">Mouse state that includes details of the event that was triggered</param>
        /// <returns>True if the operator is complete and done with its purpose (causes it to unhook), else false</returns>
        public override bool OnMouseLeave(MouseState mouseState)
        {
            // Clearing this lets the same markup show its popup again when the mouse comes back.
            // The popup itself is not hidden here.
            _currentHoverMarkup = null;
            return base.OnMouseLeave(mouseState);
        }

        public HoverMarkupOperator(InteractiveCanvas interactiveCanvas, InteractiveView interactiveView)
            : base(MouseButtons.ButtonLeft())
        {
            _interactiveCanvas = interactiveCanvas;
            _interactiveView = interactiveView;
            _currentHoverMarkup = null;
        }
    }
}
