using HPS;
using SpinFire.Graphics;

namespace SpinFire.UI.Graphics.Operators.Camera
{
    /// <summary>
    /// Keeps the markups out of the way of a camera drag: once the pressed mouse moves, the markup
    /// operators are switched off, and back on at mouse-up.
    /// </summary>
    public class MarkupAreaSizeOperatorHandler
    {
        private readonly Graphics3DModel _graphics3DModel;
        private WindowPoint? _pressPoint;
        private bool _dragging;

        public MarkupAreaSizeOperatorHandler(Graphics3DModel graphics3DModel)
        {
            _graphics3DModel = graphics3DModel;
        }

        public void HandleMouseDown(WindowPoint location) => _pressPoint = location;

        /// <summary>Always lets the camera operator go on with the move.</summary>
        public bool HandleMouseMove(WindowPoint location)
        {
            if (_pressPoint.HasValue && !_dragging && !_pressPoint.Value.Equals(location))
            {
                _dragging = true;
                _graphics3DModel?.ToggleMarkupOperators(true, false);
            }
            return true;
        }

        public void HandleMouseUp()
        {
            if (_dragging)
                _graphics3DModel?.ToggleMarkupOperators(false, true);
            _pressPoint = null;
            _dragging = false;
        }
    }
}
