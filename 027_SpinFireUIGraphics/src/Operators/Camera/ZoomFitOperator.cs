using HPS;

using SpinFire.Graphics.Utilities;
using SpinFire.UI.Graphics.Views;

using OperatorUtilities = SpinFire.UI.Graphics.Utilities.OperatorUtilities;

namespace SpinFire.UI.Graphics.Operators.Camera
{
    /// <summary>
    /// <see cref="ZoomFitOperator" /> replaces the default double-click operator by adding the zoom fit option instead of setting an orbit target.
    /// </summary>
    public class ZoomFitOperator : Operator
    {
        private readonly InteractiveView _interactiveView;
        private double _lastMouseClickTimeStamp;

        /// <summary>
        /// Zoom fit the view if double-clicked on a background area.
        /// </summary>
        /// <param name="mouseState">The state of the mouse when operator is active</param>
        public override bool OnMouseDown(MouseState mouseState)
        {
            // Do not react to other mouse events.
            if (_interactiveView.IsSelectedSequenceOperatorActive || !mouseState.GetButtons().Left())
                return false;

            // Double-click is not applicable at all if the click was too long ago.
            var time = mouseState.GetActualTimeStamp();
            // A click too long after the last one, or with zoom fit disabled, only records the
            // time and starts a new sequence.
            if (time - _lastMouseClickTimeStamp > OperatorUtilities.DoubleClickTime ||
                !_interactiveView.GraphicsView.GraphicsModel.DoubleClickZoomFitEnabled)
            {
                _lastMouseClickTimeStamp = time;
                return false;
            }

            _lastMouseClickTimeStamp = time;
            // Any hit means the click was on geometry, so zoom fit is skipped.
            var results = _interactiveView.GraphicsView.GetSelectionResultsAtLocation(mouseState.GetLocation(), out _);
            if (results > 0)
                return false;

            // Zoom fit the view
            _interactiveView.GraphicsView.ZoomFit(true);
            return true;
        }
        /// <summary>
        /// <see cref="ZoomFitOperator" /> constructor.
        /// </summary>
        /// <param name="interactiveView"><see cref="InteractiveView" /> to use in all functions of <see cref="ZoomFitOperator" /></param>
        public ZoomFitOperator(InteractiveView interactiveView)
            : base(MouseButtons.ButtonLeft())
        {
            _interactiveView = interactiveView;
            // Zero makes the first click never count as a double-click, since real timestamps
            // exceed the double-click time.
            _lastMouseClickTimeStamp = 0;
        }
    }
}
