/*
 * Tracks which 3D view lies under the mouse. Each mouse move records the view that the model
 * reports at that point, and a mouse press clears the record. IsViewHoveredByMouse then holds only
 * while a point still maps to that same recorded view, so a press followed by no move reads as not
 * hovered.
 */
using HPS;

using SpinFire.Graphics;
using SpinFire.Graphics.Models;

namespace SpinFire.UI.Graphics.Operators.Camera
{
    /// <summary>
    /// <see cref="Graphics3DViewHoverHandler"/> class keeps track of the 3D view that is hovered by the mouse.
    /// </summary>
    internal class Graphics3DViewHoverHandler
    {
        private readonly Graphics3DModel _graphics3DModel;
        private GraphicsView _hoveredView;

        public void OnMouseMove(WindowPoint windowPoint)
        {
            _hoveredView = _graphics3DModel?.GetGraphics3DViewHoveredByMouse(windowPoint);
        }

        public void OnMouseDown()
        {
            _hoveredView = null;
        }

        public bool IsViewHoveredByMouse(WindowPoint windowPoint)
        {
            // With no model there is nothing to compare against, so every point counts as hovered.
            if (_graphics3DModel == null)
                return true;

            return _hoveredView != null && _hoveredView == _graphics3DModel.GetGraphics3DViewHoveredByMouse(windowPoint);
        }

        public Graphics3DViewHoverHandler(Graphics3DModel graphics3DModel)
        {
            _hoveredView = null;
            _graphics3DModel = graphics3DModel;
        }
    }
}
