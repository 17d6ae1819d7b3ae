/*
 * Lets the user drag a zoom box that marks a print region, then restores the view that was visible
 * before the drag. On press it saves the camera and the world positions of the view's window
 * corners. On a release with a non-degenerate box it opens the print region dialog. It then
 * refocuses on the saved corners, restores the camera, and refreshes the grid, rulers, scale bar,
 * calibration display, and each 3D view's axis triad and navigation cube. Right click, Escape and
 * every release end with CancelZoomPrintRegion on the canvas.
 */
using System.Linq;
using HPS;
using SpinFire.Graphics;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Utilities;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Operators.Camera;
using SpinFire.UI.Graphics.Resources;
using SpinFire.UI.Graphics.Utilities;
using SpinFire.UI.Graphics.Views;

namespace SpinFire.UI.Graphics.Operators.Printing
{
    public class PrintRegionOperator : ExtendedZoomBoxOperator
    {
        public PrintRegionOperator(InteractiveCanvas interactiveCanvas, InteractiveView interactiveView) : base(interactiveCanvas, interactiveView)
        {

        }

        private HPS.Point _p1 = HPS.Point.Origin();
        private HPS.Point _p2 = HPS.Point.Origin();
        private CameraKit _cameraKit;

        public override bool OnMouseDown(MouseState in_state)
        {
            // Base OnMouseDown runs here and again at the end of the method. Only the second
            // call's result is returned.
            base.OnMouseDown(in_state);

            // The right button aborts region selection instead of starting a box.
            if (in_state.GetButtons().Right())
            {
                EndInteraction();
                _interactiveCanvas.CancelZoomPrintRegion();
                return false;
            }

            _interactiveView.GraphicsView.SegmentKey.ShowCamera(out _cameraKit);     

            // Window space runs from -1 to 1 on each axis, so these are the top-left and
            // bottom-right corners of the whole view.
            var topLeftPoint = new WindowPoint(-1,1);
            var bottomRightPoint = new WindowPoint(1, -1);

            _p1 = _interactiveView.GraphicsView.GetWorldPointFromWindowPoint(topLeftPoint);
            _p2 = _interactiveView.GraphicsView.GetWorldPointFromWindowPoint(bottomRightPoint);

            return base.OnMouseDown(in_state);
        }
        public override bool OnMouseUp(MouseState in_state)
        {
            var handled = base.OnMouseUp(in_state);

            // Equal corners, as from a click without a drag, skip the dialog and the view
            // restoration.
            if (!Math3DUtilities.Equal(ZoomBox[0], ZoomBox[1]))
            {
                _interactiveCanvas.GraphicsModel.PrintRegionDialog(ZoomBox[0], ZoomBox[1]);
                // The world corners saved at mouse-down are projected back to window space so the
                // view can be refocused on the region that was visible before the box was drawn.
                var wp1 = new HPS.WorldPoint(_p1);
                var wp2 = new HPS.WorldPoint(_p2);
                var newPoints = new[]
                {
                    _interactiveView.GraphicsView.GetWindowPointFromWorldPoint(wp1),
                    _interactiveView.GraphicsView.GetWindowPointFromWorldPoint(wp2)
                };

                _interactiveView.GraphicsView.FocusOn2DBox(newPoints);
                // The camera saved at mouse-down is reapplied after the refocus.
                _interactiveView.GraphicsView.SegmentKey.SetCamera(_cameraKit);
                _interactiveView.GraphicsView.UpdateGrid();

                _interactiveView.GraphicsView.RulersModel.UpdateProperties();
                _interactiveView.GraphicsView.ScaleBarModel.UpdateProperties();
                _interactiveView.GraphicsView.CalibrationDisplayModel?.UpdateProperties();

                foreach (var viewModel in _interactiveCanvas.GraphicsModel.GraphicsViews.OfType<Graphics3DView>())
                {
                    viewModel.AxisTriadModel.UpdateProperties();
                    viewModel.NavigationCubeModel.UpdateProperties();
                }

                _interactiveView.GraphicsView.Update();
            }

            _interactiveCanvas.CancelZoomPrintRegion();

            return handled;
        }

        public override bool OnKeyDown(KeyboardState in_state)
        {
            if (in_state.GetKeyState(KeyboardCode.Escape))
            {
                EndInteraction();
                _interactiveCanvas.CancelZoomPrintRegion();
                return true;
            }

            return base.OnKeyDown(in_state);
        }
    }
}
