using System;

using HPS;

using SpinFire.Common.Extensions;
using SpinFire.Common.Utilities;
using SpinFire.Graphics;
using SpinFire.Graphics.Models;
using SpinFire.IO.Options.Visualization;
using SpinFire.Visualize.Utilities;
using static HPS.Drawing;
using SpinFire.LinearAlgebra.Utilities;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Models.Markups.Selection;
using SpinFire.UI.Graphics.Utilities;
using SpinFire.UI.Graphics.Views;

using ColorUtilities = SpinFire.Graphics.Utilities.ColorUtilities;

namespace SpinFire.UI.Graphics.Operators.Camera
{
    /// <summary>
    /// <see cref="MagnifyingGlassOperator"/> is used to show a zoomed-in view of the model in small square. The size of the window and zoom factor cause the rest of the 
    /// model to become magnified when move the mouse.
    /// </summary>
    public class MagnifyingGlassOperator : Operator
    {
        #region MagnifyingGlassOperator Fields
        
        // Zoom factor for Mouse Move
        private const double MouseMoveZoomFactor = 0.1;

        // Zoom factor for Mouse Wheel
        private const double MouseWheelZoomFactor = 0.6;

        // Scroll Factor for Mouse Wheal
        private const double MouseWheelScrollFactor = 0.1;

        // The smallest subwindow size
        private const float MinSubwindowSize = 0.06f;

        // The largest allowed subwindow size
        private const float MaxSubwindowSize = 1.8f;

        // The original Zoom Factor
        public const double OriginalZoomFactor = 1;

        // The original View Size Factor
        public const double OriginalViewSizeFactor = 1;
        
        private readonly GraphicsView _graphicsView;
        private readonly GraphicsModel _graphicsModel;
        private bool _disposed;

        // The SegmentKey underlying the magnifying glass.
        private SegmentKey _magnifyingGlassSegmentKey;

        // The SegmentKey underlying the magnifying glass background.
        private SegmentKey _magnifyingGlassBackgroundSegmentKey;

        // Subwindow point to use for the next displayed magnifying glass or center of magnifying glass 
        private WindowPoint _magnifyingGlassPosition;

        // KeyPath to convert from WindowPixel to MagnifyingGlassPixel and back
        private KeyPath _windowPixelMagnifyingGlassPixelKeyPath;

        // Point when subwindow was last set for displayed magnifying glass
        private WindowPoint _previousMagnifyingGlassPosition;

        // New location of the subwindow bounds to define the subwindow of the magnifying glass
        private Rectangle _subwindowBounds;

        // LightsModel to control the lights on the magnifying glass
        private LightsModel _lightsModel;

        // Zoom Factor for Magnification
        public double ZoomFactor { get; private set; }

        // The factor used to determine the scale of the subwindow bounds
        public double ViewSizeFactor { get; private set; }
        #endregion

        #region MagnifyingGlassOperator Private Methods
        /// <summary>
        /// Set the subwindow bounds for display of the magnifying glass based on the position of the mouse.
        /// </summary>
        /// <param name="magnifyingGlassPosition">The window position of the new displayed subwindow</param>
        private void GenerateMagnifyingGlassSubwindowBounds(WindowPoint magnifyingGlassPosition)
        {
            // Half-size of the lens in window units, for example 0.1 * 1 = 0.1 at the original
            // view size.
            var subwindowSize = MouseMoveZoomFactor*ViewSizeFactor;

            // Determines which direction is longer while maintaining aspect ratio of Graphics View
            if (_graphicsView.Width > _graphicsView.Height)
            {
                // The half-extent along y is stretched by width / height. For example, 0.1 * 1600
                // / 800 gives 0.2.
                var yAxis = (float)(subwindowSize * (_graphicsView.Width / _graphicsView.Height));
                _subwindowBounds = new Rectangle((float)(magnifyingGlassPosition.x - subwindowSize), (float)(magnifyingGlassPosition.x + subwindowSize),
                    magnifyingGlassPosition.y - yAxis, magnifyingGlassPosition.y + yAxis);
            }
            else
            {
                var xAxis = (float)(subwindowSize * (_graphicsView.Height / _graphicsView.Width));
                _subwindowBounds = new Rectangle(magnifyingGlassPosition.x - xAxis, magnifyingGlassPosition.x + xAxis, 
                    (float)(magnifyingGlassPosition.y - subwindowSize), (float)(magnifyingGlassPosition.y + subwindowSize));
            }
        }

        /// <summary>
        /// Returns the magnifying glass and background segment key and resets the zoom factor back to the original paradigms.
        /// </summary>
        private void ReleaseResources()
        {
            _magnifyingGlassSegmentKey = null;
            ZoomFactor = OriginalZoomFactor;
            ViewSizeFactor = OriginalViewSizeFactor;
        }
        #endregion

        #region MagnifyingGlassOperator Public Methods and Overrides

        /// <summary>
        /// Set the camera on the operator.
        /// </summary>
        /// <param name="updateCameraLocation"><c>True</c> to update camera location</param>
        private void SetCamera(bool updateCameraLocation = true)
        {
            // Nothing to do until the lens segment exists, which is between attach and detach.
            if (_magnifyingGlassSegmentKey == null) return;
                // If this is a mouse move, update the subwindow to not be off the screen
            if (updateCameraLocation)
                GenerateMagnifyingGlassSubwindowBounds(_magnifyingGlassPosition);

            // Determine where the new target should be located
            var centerViewportPosition = _graphicsView.GetWorldPointFromWindowPoint(new WindowPoint(0, 0));
            // A wheel event keeps the last shown position, so the lens does not jump.
            var newWorldPoint = _graphicsView.GetWorldPointFromWindowPoint(updateCameraLocation ? _magnifyingGlassPosition : _previousMagnifyingGlassPosition);

            // Moving the target by this offset centers the lens camera on the point under the
            // cursor.
            var vectorToMove = centerViewportPosition - newWorldPoint;

            _graphicsView.SegmentKey.ShowCamera(out var newCamera);

            // Store current camera
            newCamera.ShowPosition(out var newCameraPosition);
            newCamera.ShowTarget(out var newCameraTarget);
            newCamera.ShowField(out var width, out var height);
            // The position is only shifted for orthographic Drawing views; otherwise only the
            // target moves. A Graphics2DView has no projection mode and counts as orthographic.
            newCamera.SetTarget(newCameraTarget - vectorToMove);
            if (_graphicsModel.Type == DocumentType.Document2D &&
                (!(_graphicsView is Graphics3DView graphics3DView) || graphics3DView.CameraProjectionMode == CameraProjection.Orthographic))
                newCamera.SetPosition(newCameraPosition - vectorToMove);

            var aspectRatio = _graphicsView.Width / _graphicsView.Height;
            // Subwindow centers the view onto the position it gets resized based on the subwindow bounds
            var newWidth = MouseMoveZoomFactor * ViewSizeFactor / ZoomFactor * width;
            var newHeight = MouseMoveZoomFactor * ViewSizeFactor / ZoomFactor * height;

            // Aspect correction mirrors the branch in GenerateMagnifyingGlassSubwindowBounds, so
            // the lens stays undistorted.
            if (_graphicsView.Width > _graphicsView.Height)
                GraphicsView.SetClippedCameraField(newCamera, (float) newWidth, (float) (newHeight * aspectRatio));
            else
                GraphicsView.SetClippedCameraField(newCamera, (float) (newWidth / aspectRatio), (float) newHeight);

            _magnifyingGlassSegmentKey.SetCamera(newCamera);

            // The clip circle is rebuilt after every camera change.
            ReleaseReferenceFrame();
        }

        /// <summary>
        /// Draws the background and the border circle of the <see cref="MagnifyingGlassOperator"/>.
        /// </summary>
        private void DrawReferenceFrame()
        {
            var circleKit = new CircleKit()
                .SetCenter(new Point(0, 0, 0))
                .SetNormal(new Vector(0, 0, -1))
                .SetRadius(1);

            // Background circle
            _magnifyingGlassBackgroundSegmentKey = _magnifyingGlassSegmentKey.Subsegment();
            UpdateBackgroundColor();
            // Camera-independent, so the disc always fills the lens.
            _magnifyingGlassBackgroundSegmentKey.GetTransformMaskControl().SetCameraEverything(true);
            // Depth 1 puts the background behind all model geometry.
            _magnifyingGlassBackgroundSegmentKey.GetDrawingAttributeControl().SetDepthRange(1, 1);
            _magnifyingGlassBackgroundSegmentKey.InsertCircle(circleKit);
            _magnifyingGlassBackgroundSegmentKey.GetVisibilityControl().SetLights(false);

            // Border circle
            var borderSegmentKey = _magnifyingGlassSegmentKey.Subsegment();
            borderSegmentKey.GetTransformMaskControl().SetCameraEverything(true);
            borderSegmentKey.GetEdgeAttributeControl().SetWeight(5);
            borderSegmentKey.GetVisibilityControl().SetFaces(false).SetEdges(true);
            // Depth 0 draws the border above everything.
            borderSegmentKey.GetDrawingAttributeControl().SetDepthRange(0, 0);
            borderSegmentKey.GetMaterialMappingControl().SetEdgeColor(RGBAColor.Black());
            borderSegmentKey.InsertCircle(circleKit);
        }

        /// <summary>
        /// Clips the <see cref="MagnifyingGlassOperator"/> to a circular region.
        /// </summary>
        private void ReleaseReferenceFrame()
        {
            // Set transparent circle illustrating frame
            var circleKit = new CircleKit()
                .SetCenter(new Point(0, 0, 0))
                .SetNormal(new Vector(0, 0, 1))
                .SetRadius(1);

            // This is a temporary circle, converted to line points only to get the clip polygon;
            // both temporary keys are deleted before clipping.
            var key = _magnifyingGlassSegmentKey.InsertCircle(circleKit);
            var lineSegmentKey = _magnifyingGlassSegmentKey.Subsegment();
            lineSegmentKey.InsertLineFromGeometry(key).ShowPoints(out var boundaryPoints);
            key.Delete();
            lineSegmentKey.Delete();
            _magnifyingGlassSegmentKey.GetDrawingAttributeControl().SetClipRegion(boundaryPoints, ClipSpace.Window, ClipOperation.Keep);
        }

        /// <summary>
        /// Set the camera and the subwindow of the <see cref="MagnifyingGlassOperator" />.
        /// </summary>
        /// <param name="zoomFactor">The new zoom factor</param>
        /// <param name="viewSizeFactor">The view size factor</param>
        public void UpdateCamera(double zoomFactor, double viewSizeFactor)
        {
            // Values are stored first because SetCamera reads them.
            ZoomFactor = zoomFactor;
            ViewSizeFactor = viewSizeFactor;

            UpdateCamera(true);
        }

        /// <summary>
        /// Set the camera and the subwindow of the <see cref="MagnifyingGlassOperator" />.
        /// </summary>
        /// <param name="updateCameraLocation"><c>True</c> to update camera location</param>
        public void UpdateCamera(bool updateCameraLocation)
        {
            SetCamera(updateCameraLocation);
            _magnifyingGlassSegmentKey?.GetSubwindowControl().SetSubwindow(_subwindowBounds);
            _graphicsView.RefreshUpdate();
        }

        /// <summary>
        /// Attach a MagnifyingGlass onto the view and set a subwindow with markup at the current position of the mouse.
        /// </summary>
        /// <param name="in_attached_view">The view to attach to</param>
        public override void OnViewAttached(View in_attached_view)
        {
            // Get the location of the initial attached mouse of the MagnifyingGlass Paradigm
            var mousePosition = TaskUtilities.ExecuteOnUIThread(GetLocation);
            // The mouse position from WinForms is in pixels and is converted to inner window space
            // to match OnMouseMove.
            _graphicsView.KeyPath.ConvertCoordinate(Coordinate.Space.Pixel, (Point)new PixelPoint(mousePosition.X, mousePosition.Y), Coordinate.Space.InnerWindow, out var windowPositionOfInitializedMouse);
            _magnifyingGlassPosition = new WindowPoint(windowPositionOfInitializedMouse);
            _previousMagnifyingGlassPosition = _magnifyingGlassPosition;

            _magnifyingGlassSegmentKey = _graphicsView.SegmentKey.Subsegment();

            // Path from the lens segment up to the window, used to map pixels into the lens's
            // world space.
            var keys = new Key[] { _magnifyingGlassSegmentKey, _graphicsView.HPSView.GetAttachedModelIncludeLink(),
                _graphicsView.Canvas.GetAttachedLayout().GetAttachedViewIncludeLink(0), _graphicsView.Canvas.GetAttachedLayoutIncludeLink(),
                _graphicsView.Canvas.GetWindowKey()
            };
            _windowPixelMagnifyingGlassPixelKeyPath = new KeyPath(keys);

            ZoomFactor = OriginalZoomFactor;

            // SetCamera must run before DrawReferenceFrame, which adds the segments that
            // ReleaseReferenceFrame's clip applies over.
            SetCamera();

            DrawReferenceFrame();

            // The subwindow bounds are computed by SetCamera above.
            SubwindowKit subwindowKit = new SubwindowKit().SetSubwindow(_subwindowBounds, Subwindow.Type.Standard).SetBackground(Subwindow.Background.Transparent);
            _magnifyingGlassSegmentKey.SetSubwindow(subwindowKit).IncludeSegment(_graphicsModel.ModelSegmentKey);
            _magnifyingGlassSegmentKey.IncludeSegment(_graphicsView.HighlightingMarkupKey);
            if (_graphicsModel.Type == DocumentType.Document2D && _graphicsView is Graphics3DView view)
            {
                _magnifyingGlassSegmentKey.IncludeSegment(view.SectionSegmentKey);
                _magnifyingGlassSegmentKey.IncludeSegment(view.SectionCutGeometrySegmentKey);
            }
            _magnifyingGlassSegmentKey.GetVisibilityControl().SetLights(true);

            _lightsModel = new LightsModel(_magnifyingGlassSegmentKey);

            _graphicsView.RefreshUpdate();
        }

        /// <summary>
        /// Detach a MagnifyingGlass from the view and destroys the existing magnifying glass over. 
        /// </summary>
        /// <param name="in_detached_view">The view to detach from</param>
        public override void OnViewDetached(View in_detached_view)
        {
            // After Delete the key is nulled by ReleaseResources, so later handlers bail out on
            // the null check.
            _magnifyingGlassSegmentKey.UnsetSubwindow();
            _magnifyingGlassSegmentKey.Delete();

            ReleaseResources();

            base.OnViewDetached(in_detached_view);
        }

        /// <summary>
        /// Calculates the point in window space of a point relative to underlying GraphicsView over the the <see cref="MagnifyingGlassOperator"/>.
        /// </summary>
        /// <param name="windowPoint"> The center of the subwindow</param>
        /// <returns>Window Point</returns>
        public WindowPoint TargetCameraPoint(WindowPoint windowPoint)
        {
            // Window to pixel through the main view, then pixel to world through the lens path,
            // then back to window through the main view.
            _graphicsView.KeyPath.ConvertCoordinate(Coordinate.Space.Window, (Point)windowPoint, Coordinate.Space.Pixel, out var windowPixelsPosition);
            _windowPixelMagnifyingGlassPixelKeyPath.ConvertCoordinate(Coordinate.Space.Pixel, (Point)new PixelPoint(windowPixelsPosition), Coordinate.Space.World,
                out var relativeWindowPosition);
            return new WindowPoint(_graphicsView.GetWindowPointFromWorldPoint(new WorldPoint(relativeWindowPosition)));
        }


        /// <summary>
        /// Update the background color of the <see cref="MagnifyingGlassOperator"/> to be accordingly with GraphicsModel.
        /// </summary>
        public void UpdateBackgroundColor() => _magnifyingGlassBackgroundSegmentKey.GetMaterialMappingControl().SetFaceColor(ColorUtilities.RGBAColorFromColor(_graphicsModel.WindowBackgroundColor));

        /// <summary>
        /// Returns the background color of material mapping control for the <see cref="MagnifyingGlassOperator"/>.
        /// </summary>
        public System.Windows.Media.Color GetBackgroundColor()
        {
            _magnifyingGlassBackgroundSegmentKey.GetMaterialMappingControl().ShowFaceChannel(Material.Channel.DiffuseColor, out var materialType, out var color, out var textureName, out var alpha);
            return ColorUtilities.ColorFromRGBAColor(color);
        }

        /// <summary>
        /// Move the underlying camera over the <see cref="MagnifyingGlassOperator"/> based on a change of mouse position.
        /// </summary>
        /// <param name="mouseState">The state of the mouse when operator is active</param>
        public override bool OnMouseMove(MouseState mouseState)
        {
            // If the Segment key is null meaning the operator is not yet attached return false.
            if (_magnifyingGlassSegmentKey == null || _graphicsModel.SelectedGraphicsView != _graphicsView)
                return false;

            // Every movement except Control plus middle button is damped toward the previous
            // position.
            _magnifyingGlassPosition = new WindowPoint(_graphicsView.GetInnerWindowFromWindowPoint(mouseState.GetLocation()));

            if (!mouseState.GetModifierKeys().Control() || !mouseState.GetButtons().Middle())
            {
                // Only check when the previous magnifying glass position exists
                if (_previousMagnifyingGlassPosition != new WindowPoint(0, 0, 0))
                {
                    // Moves shorter than about half the lens height, the height divided by 2.6,
                    // are ignored; x is weighted by 2.6, giving an elliptical dead zone.
                    var dist = Math.Abs(_subwindowBounds.top - _subwindowBounds.bottom) / 2.6f;

                    // If the distance is greater than the tolerance allowed for the magnifying glass radius function returns without updating
                    // magnifying glass position.
                    if (Math.Sqrt(Math.Pow(_magnifyingGlassPosition.x - _previousMagnifyingGlassPosition.x, 2) * 2.6 +
                                  Math.Pow(_magnifyingGlassPosition.y - _previousMagnifyingGlassPosition.y, 2)) < dist)
                        return false;

                    // Elliptical function allow the MagnifyingGlass mouse to get to the edge available
                    var deltaX = Math.Abs(_magnifyingGlassPosition.x - _previousMagnifyingGlassPosition.x);
                    var deltaY = Math.Abs(_magnifyingGlassPosition.y - _previousMagnifyingGlassPosition.y);

                    // The lens moves only 40% of the way toward the cursor per event.
                    var newStep = 0.4f;

                    if (_magnifyingGlassPosition.x > _previousMagnifyingGlassPosition.x)
                        _magnifyingGlassPosition.x = _previousMagnifyingGlassPosition.x + deltaX * newStep;
                    else
                        _magnifyingGlassPosition.x = _previousMagnifyingGlassPosition.x - deltaX * newStep;

                    if (_magnifyingGlassPosition.y > _previousMagnifyingGlassPosition.y)
                        _magnifyingGlassPosition.y = _previousMagnifyingGlassPosition.y + deltaY * newStep;
                    else
                        _magnifyingGlassPosition.y = _previousMagnifyingGlassPosition.y - deltaY * newStep;
                }
            }

            // Set the camera and update the subwindow bounds
            SetCamera();
            _magnifyingGlassSegmentKey?.GetSubwindowControl().SetSubwindow(_subwindowBounds);
            _graphicsView.RefreshUpdate();
            // The damped position becomes the reference for the next move.
            _previousMagnifyingGlassPosition = _magnifyingGlassPosition;

            // Update process result of mouse move
            return false;
        }

        /// <summary>
        /// Update the zoom factor of the magnifying glass if the mouse moves up or down.
        /// </summary>
        /// <param name="mouseState">The state of the mouse when operator is active</param>
        /// <returns>True</returns>
        public override bool OnMouseWheel(MouseState mouseState)
        {
            var direction = mouseState.GetActiveEvent().WheelDelta;

            if (mouseState.GetModifierKeys().Control())
            {
                // Store Previous ViewSizeFactor and Subwindow bounds
                var previousViewSizeFactor = ViewSizeFactor;
                // If the new size puts the lens outside the 0.06 to 1.8 window-unit range on
                // either axis, the size reverts.
                ViewSizeFactor = OperatorUtilities.GetFactorBasedOnMouseWheel(direction, ViewSizeFactor, MouseWheelScrollFactor);
                GenerateMagnifyingGlassSubwindowBounds(_previousMagnifyingGlassPosition);

                // If the subwindow dimensions are larger than maximum subwindow size, reset to previous subwindow bounds.
                var subwindowWidth = Math.Abs(_subwindowBounds.right - _subwindowBounds.left);
                var subwindowHeight = Math.Abs(_subwindowBounds.bottom - _subwindowBounds.top);

                if (subwindowHeight > MaxSubwindowSize || subwindowWidth > MaxSubwindowSize || subwindowWidth < MinSubwindowSize || subwindowHeight < MinSubwindowSize)
                {
                    ViewSizeFactor = previousViewSizeFactor;
                    GenerateMagnifyingGlassSubwindowBounds(_previousMagnifyingGlassPosition);
                }
                else
                {
                    SetCamera(false);
                }

                _magnifyingGlassSegmentKey.GetSubwindowControl().SetSubwindow(_subwindowBounds, Subwindow.Type.Standard);
            }
            else
            {
                ZoomFactor = OperatorUtilities.GetFactorBasedOnMouseWheel(direction, ZoomFactor, MouseWheelZoomFactor);
                // Zoom is clamped to at least 1, so the lens never shrinks the view.
                if (ZoomFactor < 1)
                    ZoomFactor = 1;
                SetCamera(false);
            }
            _graphicsView.RefreshUpdate();
            // Returning true consumes the wheel event, so the main view does not zoom as well.
            return true;
        }

        /// <summary>
        /// Dispose inner <see cref="_lightsModel" /> instance.
        /// </summary>
        public override void Dispose()
        {
            if (_disposed)
                return;

            // The _disposed guard makes repeated calls a no-op.
            _lightsModel?.Dispose();
            GC.SuppressFinalize(this);
            _disposed = true;
            base.Dispose();
        }


        #endregion

        #region MagnifyingGlassOperator Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="MagnifyingGlassOperator" /> class.
        /// </summary>
        /// <param name="interactiveCanvas">The interactive canvas to determine the underlying graphics model</param>
        /// <param name="interactiveView">The interactive view to determine the underlying graphics view</param>
        public MagnifyingGlassOperator(InteractiveCanvas interactiveCanvas, InteractiveView interactiveView)
        {
            _graphicsModel = interactiveCanvas.GraphicsModel;
            _graphicsView = interactiveView.GraphicsView;

            // Sets the zoom and size factors to their original values before the lens is attached.
            ReleaseResources();
        }
        #endregion

        #region XamlCode

        private System.Drawing.Point GetLocation() => _graphicsModel.ViewControl.
            PointToClient(System.Windows.Forms.Control.MousePosition);
        #endregion
    }
}
