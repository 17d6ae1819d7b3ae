using HPS;
using SpinFire.Graphics;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Views;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Utilities;


namespace SpinFire.UI.Graphics.Operators.Camera
{
    /// <summary>
    /// Override of the canvas zoom box operator, which performs the zoom box operation on the applicable view instead of on the overall canvas.
    /// The zoom box operation transforms a drawn 2D region (using the mouse) into a new magnification on the GraphicsView
    /// </summary>
    public class ExtendedZoomBoxOperator : RectangleOperator
    {
        #region Public Constructors

        public ExtendedZoomBoxOperator(InteractiveCanvas interactiveCanvas, InteractiveView interactiveView) : base(interactiveCanvas, interactiveView)
        {
            ZoomBox = new[] { Point.Origin(), Point.Origin() };
        }

        #endregion Public Constructors

        #region Private Properties

        protected Point[] ZoomBox { get; set; }

        #endregion Private Properties

        #region Public Methods

        public override bool OnMouseDown(MouseState in_state)
        {
            base.OnMouseDown(in_state);

            // A right press ends the box and cancels zoom-window mode without zooming.
            if (in_state.GetButtons().Right()) {
                this.EndInteraction();
                this._interactiveCanvas.CancelZoomWindow();
                return false;
            }

            ZoomBox[0] = (Point)in_state.GetLocation();
            return true;
        }

        public override bool OnMouseUp(MouseState in_state)
        {
            base.OnMouseUp(in_state);

            ZoomBox[1] = (Point)in_state.GetLocation();
            // Corners closer than 1e-5 count as a click rather than a box, so no zoom happens.
            if (!Math3DUtilities.Equal(ZoomBox[0], ZoomBox[1], 1.0e-005))
            {
                _interactiveView.GraphicsView.FocusOn2DBox(ZoomBox);
                _interactiveView.GraphicsView.GridModel.ZoomUpdate();
                _interactiveView.GraphicsView.Update();
            }

            _interactiveCanvas.CancelZoomWindow();
            return !in_state.GetButtons().Right();
        }

        #endregion Public Methods
    }
}
