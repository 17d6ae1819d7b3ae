using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using HPS;
using SpinFire.Common.Messages;
using SpinFire.Common.Utilities;
using SpinFire.Graphics.Layouts;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Views;
using SpinFire.Graphics.Models.Widgets;
using SpinFire.Graphics.Models.Widgets.Grids;
using SpinFire.Graphics.Models.Widgets.Rulers;
using SpinFire.Graphics.Models.Widgets.ScaleBars;
using SpinFire.Graphics.Transactions;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Options.Visualization;
using SpinFire.LinearAlgebra.Utilities;
using SpinFire.Visualize.ExtendedHPS;
using Point = HPS.Point;
using Vector = HPS.Vector;
using HpsView = SpinFire.Visualize.ExtendedHPS.HpsViewModel;
using ViewItemModel = SpinFire.Graphics.Models.Views.ViewItemModel;

namespace SpinFire.Graphics
{
    /// <summary>
    /// Base for views that own an HPS segment and window. It holds the camera helpers, the
    /// coordinate conversions between window, pixel, object and world space, and the selectability
    /// and visibility stacks.
    /// </summary>
    public abstract class GraphicsView : IDisposable
    {
        /// <summary>
        /// Default camera distance as a multiple of the mean field size, used by AdjustCameraRatio.
        /// With a 4 x 6 field the camera sits 2.5 * 5 = 12.5 units from the target.
        /// </summary>
        protected const float OptimalCameraRatio = 2.5f;
        /// <summary>
        /// Margin factor applied to focus boxes so the content does not touch the window edge. A
        /// requested width of 100 becomes 102.
        /// </summary>
        protected const float BorderScale = 1.02f;
        protected const double PanLimit = 800.0;
        protected const double RotationLimit = 800.0;
        protected const double PanScalingConstant = 0.00025;
        protected const double RotationScalingConstant = 0.01;

        /// <summary>
        ///     Smallest allowed camera field, relative to the distance of the camera target from the origin.
        /// </summary>
        private const float FieldLimitRelativeScalar = 1e-05f;
        
        protected readonly IEventAggregator _events;

        private bool _wasDisposed;
        
        /// <summary>
        ///     Default selectability that the GraphicsView should have. Used to set selectability back to its initial state.
        /// </summary>
        protected SelectabilityKit _defaultSelectability;

        /// <summary>
        ///     Stack containing all alterations to ViewSelectability
        /// </summary>
        protected Stack<SelectabilityKit> _selectabilityStack;

        /// <summary>
        ///     Stores the HPS VisibilityKit at initialiation which should not be modified.
        /// </summary>
        protected VisibilityKit _configuredVisibility;

        /// <summary>
        ///     Stack containing all alterations to the view's visibility
        /// </summary>
        protected Stack<VisibilityKit> _visibilityStack;
        
        private readonly HpsCanvasModel _canvas;
        private HpsViewModel _hpsView;

        private SegmentKey _highlightingMarkupKey;
        private SegmentKey _segmentKey;
        private SegmentKey _markupsSegmentKey;
        private readonly WindowKey _windowKey;
        private GridModel _gridModel;
        private KeyPath _keyPath;
        private object _selectabilityLockObject;
        private ViewItemModel _viewItemModel;

        private float _widnowAspectRatio;

        private OverlayModel _overlay;
        private WindowSpaceOverlayModel _windowSpaceOverlay;

        private RulersModel _rulersModel;
        private ScaleBarModel _scaleBarModel;
        private CalibrationDisplayModel _calibrationDisplayModel;

        private GraphicsModel _graphicsModel;

        /// <summary>
        ///     Computed ViewRectangle. Assists with focusing and zooming.
        /// </summary>
        private ViewRectangle _viewRectangle;

        /// <summary>
        ///     Stores a copy of the actual camera, to be used in transactions involving the current camera setting. The normal
        ///     camera parameter may have the field values altered if it is too small for the current camera position, which
        ///     might lead to incorrect transactions (if the camera position is not also altered)
        /// </summary>
        private CameraKit _transactionCameraKit;

        /// <summary>
        ///     Initializes a new instance of the <see cref="GraphicsView"/> class.
        /// </summary>
        /// <param name="events">The event aggregator.</param>
        /// <param name="graphicsModel">The graphics model.</param>
        protected GraphicsView(IEventAggregator events, GraphicsModel graphicsModel)
        {
            // Cleared before anything else runs; derived views assign it later through the
            // protected setter.
            HighlightingMarkupKey = null;
            _events = events;
            // When there is no WPF application, or the resource is missing, the lookup yields null
            // and the message text is just the ellipsis.
            _events.PublishOnUIThread(new ProcessingMessageMessage(string.Format("{0}...",
                System.Windows.Application.Current?.TryFindResource("InitializingScene"))));
            // GraphicsModel must be set before the canvas is read, because the canvas is taken
            // from its view control.
            GraphicsModel = graphicsModel;
            _canvas = graphicsModel.ViewControl.Canvas;
            _windowKey = Canvas.GetWindowKey();
            // Created here so that every lock on it, including the one in
            // GetSelectionResultsAtLocation, sees one shared object from the start.
            SelectabilityLockObject = new object();
            // The default is a separate kit with everything off. PopSelectability falls back to it
            // when the stack empties.
            _defaultSelectability = new SelectabilityKit(DisabledSelectability);
            _selectabilityStack = new Stack<SelectabilityKit>();
            _visibilityStack = new Stack<VisibilityKit>();
        }

        /// <summary>
        /// The finalizer passes false, which skips the managed HPS releases. Those only happen
        /// through Dispose().
        /// </summary>
        ~GraphicsView()
        {
            Dispose(false);
        }

        /// <summary>
        /// Gets the width of the view.
        /// </summary>
        public abstract float Width { get; }

        /// <summary>
        /// Gets the height of the view.
        /// </summary>
        public abstract float Height { get; }

        /// <summary>
        /// Gets the width of a pixel.
        /// </summary>
        public abstract float PixelWidth { get; }

        /// <summary>
        /// Gets the height of a pixel.
        /// </summary>
        public abstract float PixelHeight { get; }

        /// <summary>
        /// Updates the grid.
        /// </summary>
        public abstract void UpdateGrid();

        /// <summary>
        /// Zooms to fit the contents of the view.
        /// </summary>
        public abstract void ZoomFit(bool updateView = true);

        /// <summary>
        /// Sets the camera of the view.
        /// </summary>
        public abstract void SetCamera(CameraKit cameraKit, bool updateView = true);

        /// <summary>
        /// Focuses on the given 2D box.
        /// </summary>
        public abstract void FocusOn2DBox(Point[] box);

        /// <summary>
        /// Updates the scale bar and rulers.
        /// </summary>
        public abstract void UpdateScaleBarAndRulers();

        /// <summary>
        /// Gets the off-screen window key used to export an image.
        /// </summary>
        public abstract bool GetExportImageOffScreenWindowKeys(out OffScreenWindowKey offScreenWindowKey);

        /// <summary>
        ///     Aspect ratio of the window.
        /// </summary>
        public float WindowAspectRatio
        {
            // Set only by UpdateWindowAspectRatio; it stays zero until that has run.
            get => _widnowAspectRatio;
            private set => _widnowAspectRatio = value;
        }

        /// <summary>
        ///     A SelectabilityKit with all Selectability set to Off (0) rather than the HPS default of On (1).
        /// </summary>
        public static SelectabilityKit DisabledSelectability => new SelectabilityKit().SetEverything(Selectability.Value.Off);

        /// <summary>
        /// Gets the canvas.
        /// </summary>
        /// <value>
        /// The canvas.
        /// </value>
        public HpsCanvasModel Canvas
        {
            get => _canvas;
        }

        /// <summary>
        /// Gets HPS view.
        /// </summary>
        /// <value>
        /// The HPS view.
        /// </value>
        public HpsView HPSView
        {
            get => _hpsView;
            protected set => _hpsView = value;
        }

        /// <summary>
        /// Key for the segment that contains the markups which indicate buttons are being moused over.
        /// </summary>
        /// <value>
        /// Highlighting markup key.
        /// </value>
        public SegmentKey HighlightingMarkupKey
        {
            get => _highlightingMarkupKey;
            protected set => _highlightingMarkupKey = value;
        }

        /// <summary>
        /// Gets the segment key.
        /// </summary>
        /// <value>
        /// The segment key.
        /// </value>
        public SegmentKey SegmentKey
        {
            get => _segmentKey;
            protected set => _segmentKey = value;
        }

        /// <summary>
        /// Gets the markups segment key.
        /// </summary>
        /// <value>
        /// The markups segment key.
        /// </value>
        public SegmentKey MarkupsSegmentKey
        {
            get => _markupsSegmentKey;
            protected set => _markupsSegmentKey = value;
        }

        /// <summary>
        /// Gets the window key.
        /// </summary>
        /// <value>
        /// The window key.
        /// </value>
        public WindowKey WindowKey
        {
            get { return _windowKey; }
        }

        /// <summary>
        /// Gets the grid model.
        /// </summary>
        /// <value>
        /// The grid model.
        /// </value>
        public GridModel GridModel
        {
            get => _gridModel;
            protected set => _gridModel = value;
        }

        /// <summary>
        /// Gets the key path of the view.
        /// </summary>
        /// <value>
        /// The key path.
        /// </value>
        public KeyPath KeyPath
        {
            get => _keyPath;
            protected set => _keyPath = value;
        }

        /// <summary>
        /// Gets the selectability lock object.
        /// </summary>
        /// <value>
        /// The selectability lock object.
        /// </value>
        public object SelectabilityLockObject
        {
            get => _selectabilityLockObject;
            protected set => _selectabilityLockObject = value;
        }

        /// <summary>
        /// Gets the view model.
        /// </summary>
        /// <value>
        /// The view model.
        /// </value>
        public ViewItemModel ViewItemModel
        {
            get => _viewItemModel;
            set => _viewItemModel = value;
        }

        /// <summary>
        /// Gets the overlay.
        /// </summary>
        /// <value>
        /// The overlay.
        /// </value>
        public OverlayModel Overlay
        {
            get => _overlay;
            protected set => _overlay = value;
        }

        /// <summary>
        /// Gets the window space overlay.
        /// </summary>
        /// <value>
        /// The window space overlay.
        /// </value>
        public WindowSpaceOverlayModel WindowSpaceOverlay
        {
            get => _windowSpaceOverlay;
            protected set => _windowSpaceOverlay = value;
        }

        /// <summary>
        /// Gets the rulers model.
        /// </summary>
        /// <value>
        /// The rulers model.
        /// </value>
        public RulersModel RulersModel
        {
            get => _rulersModel;
            protected set => _rulersModel = value;
        }

        /// <summary>
        /// Gets the scale bar model.
        /// </summary>
        /// <value>
        /// The scale bar model.
        /// </value>
        public ScaleBarModel ScaleBarModel
        {
            get => _scaleBarModel;
            protected set => _scaleBarModel = value;
        }

        /// <summary>
        /// Gets the calibration display model.
        /// </summary>
        /// <value>
        /// The calibration display model.
        /// </value>
        public CalibrationDisplayModel CalibrationDisplayModel
        {
            get => _calibrationDisplayModel;
            protected set => _calibrationDisplayModel = value;
        }

        /// <summary>
        /// Gets the graphics model.
        /// </summary>
        /// <value>
        /// The graphics model.
        /// </value>
        public GraphicsModel GraphicsModel
        {
            get => _graphicsModel;
            private set => _graphicsModel = value;
        }

        /// <summary>
        ///     Computed ViewRectangle. Assists with focusing and zooming.
        /// </summary>
        public ViewRectangle ViewRectangle
        {
            get => _viewRectangle;
            protected set => _viewRectangle = value;
        }

        /// <summary>
        ///     Stores a copy of the actual camera, to be used in transactions involving the current camera setting. The normal
        ///     camera parameter may have the field values altered if it is too small for the current camera position, which
        ///     might lead to incorrect transactions (if the camera position is not also altered)
        /// </summary>
        public CameraKit TransactionCameraKit
        {
            get { return _transactionCameraKit; }
            private set { _transactionCameraKit = value; }
        }

        /// <summary>
        /// Toggles the grid.
        /// </summary>
        public void ToggleGrid()
        {
            // The grid is rebuilt before the redraw, so the toggle shows up in the same frame.
            GridModel.Enabled = !GridModel.Enabled;
            UpdateGrid();
            Update();
        }

        /// <summary>
        /// Updates the scale bar.
        /// </summary>
        public void UpdateScaleBar()
        {
            if (ScaleBarModel != null && ScaleBarModel.Enabled)
            {
                ScaleBarModel.UpdateProperties();
            }
        }

        /// <summary>
        /// Updates the scale bar.
        /// </summary>
        public void UpdateScaleBar(bool enabled, WidgetLocation location)
        {
            ScaleBarModel.Enabled = enabled;
            ScaleBarModel.Location = location;
            ScaleBarModel.UpdateProperties();
        }

        /// <summary>
        /// Updates the rulers.
        /// </summary>
        public virtual void UpdateRulers()
        {
            // Ruler updates are skipped until UpdateKeyPath has produced a path, since rulers
            // depend on coordinate conversion.
            if (RulersModel != null && KeyPath != null)
            {
                RulersModel.Update();
            }
        }

        /// <summary>
        /// Enable or disable the display of the current rulers.
        /// </summary>
        public virtual void UpdateRulers(bool enabled)
        {
            RulersModel.Enabled = enabled;
        }

        /// <summary>
        /// Updates the calibration display.
        /// </summary>
        public void UpdateCalibrationDisplay()
        {
            CalibrationDisplayModel?.Update();
        }

        /// <summary>
        ///     Sets CameraKit fields. Additionally, enforces platform-wide stipulations on camera field values.
        /// </summary>
        /// <param name="cameraKit">CameraKit whose field values should be set.</param>
        /// <param name="desiredWidth">Desired width</param>
        /// <param name="desiredHeight">Desired height</param>
        public static void SetClippedCameraField(CameraKit cameraKit, float desiredWidth, float desiredHeight)
        {
            // Clamps the field to a floor proportional to the target's distance from the origin,
            // preserving the aspect ratio. With the target 1000 units out the floor is 1e-5 * 1000
            // = 0.01, and a 0.005 x 0.02 request scales by max(2, 0.5) = 2 to 0.01 x 0.04. A
            // target at the origin gives a floor of 0, so nothing is clamped.
            Point target;
            cameraKit.ShowTarget(out target);
            float dist = new Vector(target).Magnitude();
            float smallestAllowable = FieldLimitRelativeScalar * dist;
            if (((desiredWidth < smallestAllowable) || (desiredHeight < smallestAllowable)))
            {
                // A zero side copies the other side rather than being scaled. Dividing the floor
                // by zero would give an infinite scalar.
                if (Math3DUtilities.Equal(desiredHeight, 0, 0.0))
                    desiredHeight = desiredWidth;
                else if (Math3DUtilities.Equal(desiredWidth, 0, 0.0))
                    desiredWidth = desiredHeight;
                else
                {
                    // The larger ratio lifts the smaller side to exactly the floor, and the other
                    // side grows by the same factor.
                    float scalar = Math.Max(smallestAllowable / desiredWidth, smallestAllowable / desiredHeight);
                    desiredWidth = desiredWidth * scalar;
                    desiredHeight = desiredHeight * scalar;
                }
            }

            cameraKit.SetField(desiredWidth, desiredHeight);
        }

        /// <summary>
        ///     Cleanup memory upon disposal, also cleaning out borrowed references if any were used to configure Segments or other
        ///     HPS Objects.
        /// </summary>
        /// <param name="disposing">true if disposing</param>
        protected virtual void Dispose(bool disposing)
        {
            // Repeated Dispose calls are no-ops.
            if (_wasDisposed)
                return;

            // Managed HPS objects are released only on explicit disposal. The finalizer path only
            // marks the instance as disposed.
            if (disposing)
            {
                _defaultSelectability.Dispose();
                ScaleBarModel.Dispose();
                RulersModel?.Dispose();
                GridModel?.Dispose();
                HPSView.Dispose();
            }

            _wasDisposed = true;
        }

        /// <summary>
        ///     Retrieves the current view width.
        /// </summary>
        /// <returns>Returns the view width in World Space</returns>
        /// 
        /// NOTE - Found in the 3D interaction to be problematic - better if the width is taken in window with the camera - 
        /// independent of it's position. 
        /// (other option is to use the eye position)
        /// ?let isoZoomScale = Dot(Norm3(SubPoints(target, eye)), upVector)?
        public void GetViewExtents(out float width, out float height)
        {
            // Corners (-1,-1) and (1,1) span the whole window. Once they are converted to world
            // space, the extents are their separation measured along the camera's up and right
            // axes.
            Point[] extentsWindow = new Point[2];
            extentsWindow[0] = new Point(-1, -1, 0);
            extentsWindow[1] = new Point(1, 1, 0);
            KeyPath.ConvertCoordinate(Coordinate.Space.Window, extentsWindow, Coordinate.Space.World, out extentsWindow);

            Vector up;
            Point target, position;
            CameraKit cameraKit;
            SegmentKey.ShowCamera(out cameraKit);
            cameraKit.ShowUpVector(out up);
            cameraKit.ShowTarget(out target);
            cameraKit.ShowPosition(out position);
            Vector viewDir = (target - position);
            viewDir.Normalize(false, 1E-20f);
            Vector tl = new Vector()
            {
                x = extentsWindow[0].x,
                y = extentsWindow[0].y,
                z = extentsWindow[0].z
            };
            Vector br = new Vector()
            {
                x = extentsWindow[1].x,
                y = extentsWindow[1].y,
                z = extentsWindow[1].z
            };

            // The right axis is the view direction crossed with up. Its sign does not matter
            // because both extents are taken as absolute values.
            Vector crossVector = viewDir.Cross(up);

            // Abs makes the result independent of which corner maps higher after conversion.
            height = Math.Abs((up.Dot(br) - up.Dot(tl)));
            width = Math.Abs((crossVector.Dot(br) - crossVector.Dot(tl)));

            // Convert the width and height to the units associated with the current displayed parts.
            height = (float)GraphicsModel.ConvertLengthFromDefaultToSpecifiedUnit(height, GraphicsModel.LengthUnit);
            // Both extents are returned in GraphicsModel.LengthUnit, not in the default world
            // unit.
            width = (float)GraphicsModel.ConvertLengthFromDefaultToSpecifiedUnit(width, GraphicsModel.LengthUnit);
        }

        /// <summary>
        /// Zooms the camera in and out based on the theta value. measured in screen coordinates
        /// </summary>
        /// <param name="theta">Scroll Wheel value(delta)</param>
        /// <param name="update">Should we update the Hoops widget?</param>
        /// <param name="synchronousUpdate">Is this update synchronous? Making this true will ensure camera updates complete before any subsequent updates begin.</param>
        protected void ZoomBy(float theta, bool update = true, bool synchronousUpdate = false)
        {
            CameraKit currentCameraKit;
            SegmentKey.ShowCamera(out currentCameraKit);

            Point target;
            currentCameraKit.ShowTarget(out target);

            Point position;
            currentCameraKit.ShowPosition(out position);
            // Theta is placed in the z of the window centre. Its converted world distance g from
            // the target, relative to the camera distance f, sets the zoom step. It is read as an
            // inner-window coordinate.
            Point pointerPosition = GetWorldPointFromWindowPoint(new WindowPoint(0, 0, theta));

            double f = (position - target).Length();
            double g = (pointerPosition - target).Length();
            float scaleFactor;
            // With f = 10 and g = 2, a positive theta gives 1.2 (field shrinks, zoom in) and a
            // negative theta gives 0.8 (zoom out). When g >= f, a negative theta gives 0, and
            // ZoomScaleFactor ignores that, so the camera stays put.
            if (theta < 0)
            {
                scaleFactor = 1 - Math.Min(1, (float)(g / f));
            }
            else if (theta > 0)
            {
                scaleFactor = 1 + (float)(g / f);
            }
            else
            {
                scaleFactor = 1;
            }

            // The camera is applied with an update request here and may be updated again below,
            // depending on the flags.
            ZoomScaleFactor(scaleFactor, true);

            if (update)
            {
                if (synchronousUpdate)
                {
                    // Blocks until HPS has finished drawing, so a following camera change starts
                    // from the finished frame.
                    SynchronousUpdate();
                }
                else
                {
                    Update();
                }
            }
        }

        /// <summary>
        /// Sets the HPS Camera Position to the optimal ratio in the given Camera's direction
        /// </summary>
        /// <param name="cameraKit">The camera to adjust.</param>
        /// <param name="direction">The direction to make that camera face. Null means no change.</param>
        /// <param name="cameraRatio">The ratio of the camera's distance to its bounding box's diagonal.</param>
        /// See http://docs.techsoft3d.com/hps/hps_coding_manual/hps/class_h_p_s_1_1_camera_kit.html#a133d387f5cfabd846187e2cee146e3f6
        /// for the reasoning behind the 2.5f magic number.
        public static void AdjustCameraRatio(CameraKit cameraKit, Vector? direction = null,
                                             float cameraRatio = OptimalCameraRatio)
        {

            Point position;
            cameraKit.ShowPosition(out position);
            Point target;
            cameraKit.ShowTarget(out target);

            float width;
            float height;
            cameraKit.ShowField(out width, out height);
            // Mean of the field sides, used in place of a bounding-box diagonal.
            float bboxDiagonal = (width + height)/2.0f;

            // A supplied direction is used as given. It points from the target toward the new
            // position, and its length scales the distance. Without one, the current
            // target-to-position direction is normalised and kept.
            Vector cameraVector = direction ?? (position - target).Normalize(false, 1E-20f);
            position = target + cameraRatio*bboxDiagonal*cameraVector;

            cameraKit.SetPosition(position);
        }

        public static Camera.Projection GetHPSCameraProjection(CameraProjection cameraProjection)
        {
            switch (cameraProjection)
            {
                case CameraProjection.Perspective:
                    return Camera.Projection.Perspective;
                case CameraProjection.Othogonal:
                    return Camera.Projection.Orthographic;
                case CameraProjection.Othographic2:
                    return Camera.Projection.Stretched;
                default:
                    return Camera.Projection.Perspective;
            }
        }

        public static CameraProjection GetStandardCameraProjection(Camera.Projection cameraProjection)
        {
            switch (cameraProjection)
            {
                case Camera.Projection.Perspective:
                    return CameraProjection.Perspective;
                case Camera.Projection.Orthographic:
                    return CameraProjection.Othogonal;
                case Camera.Projection.Stretched:
                    return CameraProjection.Othographic2;
                default:
                    return CameraProjection.Othogonal;
            }
        }

        /// <summary>
        /// Zooms both a Scroll Wheel compatible widget and the HPS camera based on a scaleFactor value.
        /// </summary>
        /// <param name="scaleFactor">Multiplied with the width and height fields</param>
        /// <param name="updateView">should the HPS widget be told to update?</param>
        public void ZoomScaleFactor(float scaleFactor, bool updateView = true)
        {
            // Factors of 1, zero, negative, NaN or infinite leave the camera untouched. That stops
            // a degenerate or inverted field from reaching HPS.
            if ((scaleFactor <= 0) ||
                (scaleFactor == 1) ||
                (float.IsNaN(scaleFactor)) ||
                (float.IsInfinity(scaleFactor)))
            {
                return;
            }
            CameraKit cameraKit;
            SegmentKey.ShowCamera(out cameraKit);

            float currentWidth, currentHeight;
            cameraKit.ShowField(out currentWidth, out currentHeight);

            // The field is divided by the factor: 2 turns a 10 x 8 field into 5 x 4 (zoom in) and
            // 0.5 turns it into 20 x 16. The clipping floor still applies.
            SetClippedCameraField(cameraKit, currentWidth / scaleFactor, currentHeight / scaleFactor);
            SetCamera(cameraKit, updateView);
        }

        /// <summary>
        /// Captures the camera before and after one zoom step so the step can be replayed or undone
        /// as a transaction. If the factor is rejected, both cameras are the same.
        /// </summary>
        public CameraTransaction ZoomScaleFactorTransaction(float scaleFactor)
        {
            CameraKit oldCameraKit;
            SegmentKey.ShowCamera(out oldCameraKit);
            // Runs with updateView true, so the view redraws as part of building the transaction.
            ZoomScaleFactor(scaleFactor);
            CameraKit newCameraKit;
            SegmentKey.ShowCamera(out newCameraKit);
            return new CameraTransaction(this, oldCameraKit, newCameraKit);
        }

        public double ModelToViewScaleFactor
        {
            get
            {
                // Measures the world length of a horizontal line across the view rectangle, or
                // across the full window (-1 to 1) when there is none.
                Point rightPointWindow = GetWorldPointFromWindowPoint(new WindowPoint((ViewRectangle != null)
                    ? (ViewRectangle.Right)
                    : 1, 0, 0));
                Point leftPointWindow = GetWorldPointFromWindowPoint(new WindowPoint((ViewRectangle != null)
                    ? (ViewRectangle.Left)
                    : (-1), 0, 0));
                double diffLength = (leftPointWindow - rightPointWindow).Length();

                // Convert from the default unit to inches.
                double diffLengthInches = GraphicsModel.ConvertLengthFromDefaultToSpecifiedUnit(diffLength, SpinFire.IO.Data.Markups.Linear.LengthUnit.Inches);
                // Display inches across the view divided by model inches across it. With Width 960
                // and DpiX 96 that is 10 in; over 20 model inches the scale is 0.5.
                return Width / TemplatesEditorUtilities.DpiX / diffLengthInches;
            }
        }

        /// <summary>
        ///     Creates a transaction to transition the transparency of the assembly associated with the given ModelItem from the
        ///     given transparency value to the new transparency value..
        /// </summary>
        public AssemblyItemTransparencyTransaction TransparencyTransaction(AssemblyItemModel[] assemblyModels, float oldTransparencyValue, float newTransparencyValue)
        {
            return new AssemblyItemTransparencyTransaction(this, assemblyModels, oldTransparencyValue, newTransparencyValue);
        }

        /// <summary>
        /// Gets the world point from window point.
        /// </summary>
        /// <param name="windowPoint">The window point.</param>
        /// <returns>The World Point</returns>
        public Point GetWorldPointFromWindowPoint(WindowPoint windowPoint)
        {
            Point worldPoint;
            // The input is read as an inner-window coordinate, not a window coordinate.
            KeyPath.ConvertCoordinate(Coordinate.Space.InnerWindow, windowPoint, Coordinate.Space.World, out worldPoint);
            return worldPoint;
        }

        /// <summary>
        /// Convert a WindowPoint to a point on the Inner Window.
        /// </summary>
        /// <param name="windowPoint">A WindowPoint in the Window Space</param>
        /// <returns>The corresponding point on the Inner Window</returns>
        public Point GetInnerWindowFromWindowPoint(WindowPoint windowPoint)
        {
            Point innerWindowPoint;
            KeyPath.ConvertCoordinate(Coordinate.Space.Window, windowPoint, Coordinate.Space.InnerWindow, out innerWindowPoint);
            return innerWindowPoint;
        }

        /// <summary>
        ///     Gets the world point from pixel point.
        /// </summary>
        /// <param name="pixelPoint">The pixel point.</param>
        /// <returns>The World Point</returns>
        public Point GetWorldPointFromPixelPoint(PixelPoint pixelPoint)
        {
            Point worldPoint;
            KeyPath.ConvertCoordinate(Coordinate.Space.Pixel, pixelPoint, Coordinate.Space.World, out worldPoint);
            return worldPoint;
        }

        /// <summary>
        ///     Converts the object coordinates into window coordinates.
        /// </summary>
        public Point GetWindowPointFromObjectPoint(ObjectPoint objectPoint)
        {
            Point windowPoint;
            KeyPath.ConvertCoordinate(Coordinate.Space.Object, objectPoint, Coordinate.Space.Window, out windowPoint);
            return windowPoint;
        }

        /// <summary>
        ///     Converts the world coordinates into window coordinates.
        /// </summary>
        public Point GetWindowPointFromWorldPoint(WorldPoint worldPoint)
        {
            Point windowPoint;
            KeyPath.ConvertCoordinate(Coordinate.Space.World, worldPoint, Coordinate.Space.Window, out windowPoint);
            return windowPoint;
        }

        /// <summary>
        ///     Processes the 3D mouse input.
        /// </summary>
        /// <param name="tx">The tx.</param>
        /// <param name="ty">The ty.</param>
        /// <param name="tz">The tz.</param>
        /// <param name="rx">The rx.</param>
        /// <param name="ry">The ry.</param>
        /// <param name="rz">The rz.</param>
        public virtual void Process3DMouseInput(double tx, double ty, double tz, double rx, double ry, double rz)
        {
        }

        /// <summary>
        ///     Converts the pixel coordinates into window coordinates.
        /// </summary>
        public Point GetWindowPointFromPixelPoint(PixelPoint pixelPoint)
        {
            Point windowPoint;
            KeyPath.ConvertCoordinate(Coordinate.Space.Pixel, pixelPoint, Coordinate.Space.Window, out windowPoint);
            return windowPoint;
        }

        /// <summary>
        /// Convert a WindowPoint to a HPS.Point in the specified coordinate space
        /// </summary>
        /// <param name="windowPoint">The HPS WindowPoint</param>
        /// <param name="coordinateSpace">A CoordinateSpace to convert to</param>
        /// <returns>The corresponding point in the given Coordinate Space</returns>
        public Point ConvertWindowPointToCoordinateSpace(WindowPoint windowPoint, Coordinate.Space coordinateSpace)
        {
            Point point;
            KeyPath.ConvertCoordinate(Coordinate.Space.Window, windowPoint, coordinateSpace, out point);
            return point;
        }

        /// <summary>
        /// Computes the offsets used to shift the contents of the window towards the center when using PrintRegion dimensions.
        /// It is assumed a PrintRegion is always used (used to include grids, scalebars, rulers, calibration displays), whether
        /// it is exported or printed.
        /// </summary>
        public virtual void ComputePrintRegionOffsets(out float printRegionOffsetX, out float printRegionOffsetY)
        {
            // Both offsets stay zero when no print region is used or the sizes already match.
            printRegionOffsetX = 0f;
            printRegionOffsetY = 0f;

            if (!this.GraphicsModel.UsePrintRegion)
                return;

            if (GraphicsModel.PrintRegionWidth != (int)this.Width)
            {
                // The offset is the size difference as a fraction of the larger size, whichever
                // side is larger. A 1000 print width against an 800 view gives 200 / 1000 = 0.2.
                // View sizes are truncated to whole numbers before the comparison.
                int maxWidth = Math.Max(GraphicsModel.PrintRegionWidth, (int)this.Width);
                int minWidth = Math.Min(GraphicsModel.PrintRegionWidth, (int)this.Width);
                printRegionOffsetX = (float)((maxWidth - minWidth) / (float)maxWidth);
            }

            if (GraphicsModel.PrintRegionHeight != (int)this.Height)
            {
                int maxHeight = Math.Max(GraphicsModel.PrintRegionHeight, (int)this.Height);
                int minHeight = Math.Min(GraphicsModel.PrintRegionHeight, (int)this.Height);
                printRegionOffsetY = (float)((maxHeight - minHeight) / (float)maxHeight);
            }
        }

        /// <summary>
        ///     Pans the camera by the specified amount
        /// </summary>
        /// <param name="delta">The delta to pan by.</param>
        /// <param name="update">should the widget be told to update?</param>
        public void PanBy(Vector delta, bool update = true)
        {
            CameraKit cameraKit;
            SegmentKey.ShowCamera(out cameraKit);

            Point position;
            cameraKit.ShowPosition(out position);
            Point target;
            cameraKit.ShowTarget(out target);

            // Target and position move by the same delta, so the view direction and camera
            // distance are unchanged.
            cameraKit.SetTarget(target + delta);
            cameraKit.SetPosition(position + delta);

            // The camera is applied without an update; the redraw is left to the update flag so
            // several pans can be batched.
            SetCamera(cameraKit, false);
            if (update)
            {
                Update();
            }
        }

        /// <summary>
        ///     Pans the camera the specified amount
        /// </summary>
        /// <param name="deltaX">delta X</param>
        /// <param name="deltaY">delta Y</param>
        /// <param name="deltaZ">delta Z</param>
        /// <param name="update">Should the widget be told to update?</param>
        public void PanBy(float deltaX, float deltaY, float deltaZ, bool update = true)
        {
            Vector delta = new Vector
            {
                x = deltaX,
                y = deltaY,
                z = deltaZ
            };
            PanBy(delta, update);
        }

        /// <summary>
        /// Gets the target position of the main camera kit from the widget
        /// </summary>
        /// <param name="target"></param>
        public void GetCameraTarget(out System.Windows.Media.Media3D.Point3D target)
        {
            HPS.CameraKit cameraKit;
            SegmentKey.ShowCamera(out cameraKit);

            HPS.Point point;
            cameraKit.ShowTarget(out point);
            target = new System.Windows.Media.Media3D.Point3D(point.x, point.y, point.z);
        }
        /// <summary>
        /// Pans the camera in x and y window space directions
        /// </summary>
        public void PanBy(float dx, float dy, bool update = true)
        {
            // Uses the world offset between the window origin and (dx, dy). The camera moves by
            // its negative, so the scene appears to shift by (dx, dy) in window space.
            var origin = GetWorldPointFromWindowPoint(new WindowPoint(0f, 0f));
            var changed = GetWorldPointFromWindowPoint(new WindowPoint(dx, dy));
            PanBy(origin - changed, update);
        }

        /// <summary>
        ///     Does the focus and zoom.
        /// </summary>
        /// <param name="newTarget">The new target.</param>
        /// <param name="newWidth">The new width.</param>
        /// <param name="newHeight">The new height.</param>
        public void DoFocusAndZoom(Point newTarget, float newWidth, float newHeight)
        {
            Point newPosition;

            CameraKit cameraKit;
            SegmentKey.ShowCamera(out cameraKit);

            Point position;
            cameraKit.ShowPosition(out position);
            Point target;
            cameraKit.ShowTarget(out target);
            float width, height;
            cameraKit.ShowField(out width, out height);

            // Subclasses may override this step; the base keeps the old camera-to-target offset
            // and adds the border margin.
            GetCameraParametersForFocusAndZoom(position, target, width, height, ref newTarget, ref newWidth, ref newHeight, out newPosition);

            cameraKit.SetTarget(newTarget);
            cameraKit.SetPosition(newPosition);
            // The focus field goes through the same minimum-field clamp as zooming.
            SetClippedCameraField(cameraKit, newWidth, newHeight);

            SetCamera(cameraKit);
        }

        /// <summary>
        /// Calculates the parameters needed for focus and zoom.
        /// </summary>
        /// <param name="position">The position (usually returned from Hoops).</param>
        /// <param name="target">The target (usually returned from Hoops). </param>
        /// <param name="width">The width (usually returned from Hoops).</param>
        /// <param name="height">The height (usually returned from Hoops).</param>
        /// <param name="newTarget">The Target that will be subsequently used in the DoFocusAndZoom method, will be returned after computation.</param>
        /// <param name="newWidth">The Width that will be subsequently used in the DoFocusAndZoom method, will be returned after computation.</param>
        /// <param name="newHeight">The Height that will be subsequently used in the DoFocusAndZoom method, will be returned after computation.</param>
        /// <param name="newPosition">Will simply be returned after computation.</param>
        public virtual void GetCameraParametersForFocusAndZoom(Point position,
                                                               Point target,
                                                               float width,
                                                               float height,
                                                               ref Point newTarget,
                                                               ref float newWidth,
                                                               ref float newHeight,
                                                               out Point newPosition)
        {
            // Moving the position by the target's displacement keeps the viewing direction and
            // distance.
            newPosition = position + (newTarget - target);
            newWidth = newWidth * BorderScale;
            newHeight = newHeight * BorderScale;
        }

        /// <summary>
        /// Gets the camera parameters.
        /// </summary>
        /// <param name="position">The position.</param>
        /// <param name="target">The target.</param>
        /// <param name="up">The up.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        /// <param name="projection">The projection.</param>
        public void GetCameraParameters(out System.Windows.Media.Media3D.Point3D position,
                                        out System.Windows.Media.Media3D.Point3D target,
                                        out System.Windows.Media.Media3D.Vector3D up,
                                        out float width,
                                        out float height,
                                        out CameraProjection projection)
        {
            Point hpsPosition;
            Point hpsTarget;
            Vector hpsUp;
            GetCurrentCameraParameters(out hpsPosition, out hpsTarget, out hpsUp, out width, out height, out projection);

            target = new System.Windows.Media.Media3D.Point3D(hpsTarget.x, hpsTarget.y, hpsTarget.z);
            position = new System.Windows.Media.Media3D.Point3D(hpsPosition.x, hpsPosition.y, hpsPosition.z);
            up = new System.Windows.Media.Media3D.Vector3D(hpsUp.x, hpsUp.y, hpsUp.z);
        }

        /// <summary>
        /// Gets the current camera parameters.
        /// </summary>
        /// <param name="position">The position.</param>
        /// <param name="target">The target.</param>
        /// <param name="up">The up.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        /// <param name="projection">The projection.</param>
        public void GetCurrentCameraParameters(out Point position,
                                               out Point target,
                                               out Vector up,
                                               out float width,
                                               out float height,
                                               out CameraProjection projection)
        {
            CameraKit cameraKit;
            SegmentKey.ShowCamera(out cameraKit);

            cameraKit.ShowPosition(out position);
            cameraKit.ShowTarget(out target);

            cameraKit.ShowField(out width, out height);
            cameraKit.ShowUpVector(out up);

            Camera.Projection hpsProjection;
            cameraKit.ShowProjection(out hpsProjection);
            projection = GetStandardCameraProjection(hpsProjection);
        }

        /// <summary>
        /// Updates the camera parameters.
        /// </summary>
        /// <param name="position">The position.</param>
        /// <param name="target">The target.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        /// <param name="projection">The projection.</param>
        public void UpdateCameraParameters(System.Windows.Media.Media3D.Point3D position , 
                                                    System.Windows.Media.Media3D.Point3D target, 
                                                    float width, 
                                                    float height, 
                                                    CameraProjection projection)
        {
            // Doubles narrow to float here, so large or very precise coordinates lose precision.
            Point hpsTarget = new Point { x = (float)target.X, y = (float)target.Y, z = (float)target.Z };
            Point hpsPosition = new Point { x = (float)position.X, y = (float)position.Y, z = (float)position.Z };

            CameraKit cameraKit;
            SegmentKey.ShowCamera(out cameraKit);
            cameraKit.SetTarget(hpsTarget);
            cameraKit.SetPosition(hpsPosition);
            // The field is set as given, without the minimum applied by SetClippedCameraField.
            cameraKit.SetField(width, height);
            cameraKit.SetProjection(GetHPSCameraProjection(projection));

            SetCamera(cameraKit);
        }

        /// <summary>
        /// Convert an input width in pixels to the correct current displayed part units.
        /// </summary>
        /// <param name="widthInPixels">The input width in pixels.</param>
        /// <returns></returns>
        public double ConvertWidthInPixelsToRoundedDisplayUnits(float widthInPixels)
        {
            // The second point lies widthInPixels pixels to the right of the first, expressed in
            // inner-window units through PixelWidth.
            Point[] points = new Point[]
                                 {
                                     new Point(0, 0, 0),
                                     new Point(widthInPixels * PixelWidth, 0, 0)
                                 };

            // -1 signals that no key path exists or the conversion failed. Callers must check for
            // it before treating the result as a length.
            if (KeyPath == null || !KeyPath.ConvertCoordinate(Coordinate.Space.InnerWindow, points, Coordinate.Space.World, out points))
            {
                return -1;
            }

            // Get the distance between the converted points (or stated otherwise, the length) in the World space.
            double distanceInWorldSpace = (points[1] - points[0]).Length();

            // Convert the distance to the current length unit and round it.
            return Math.Round(GraphicsModel.ConvertLengthFromDefaultToSpecifiedUnit(distanceInWorldSpace, GraphicsModel.LengthUnit), 1);
        }

        /// <summary>
        /// Update the view.
        /// </summary>
        public virtual void Update()
        {
            // Redraws are suppressed while the canvas reports a resize. All the update variants
            // below follow this rule.
            if (GraphicsModel.HasCanvasBeenResized)
            {
                return;
            }

            HPSView.Update();
        }

        /// <summary>
        /// A refresh update of the HPS.View.
        /// </summary>
        public void RefreshUpdate()
        {
            if (GraphicsModel.HasCanvasBeenResized)
            {
                return;
            }

            HPSView.Update(HPS.Window.UpdateType.Refresh);
        }

        /// <summary>
        /// A complete update of the HPS.View.
        /// </summary>
        public void CompleteUpdate()
        {
            if (GraphicsModel.HasCanvasBeenResized)
            {
                return;
            }

            HPSView.Update(HPS.Window.UpdateType.Complete);
        }

        /// <summary>
        /// An exhaustive update of the HPS.View.
        /// </summary>
        public void ExhaustiveUpdate()
        {
            if (GraphicsModel.HasCanvasBeenResized)
            {
                return;
            }

            HPSView.Update(HPS.Window.UpdateType.Exhaustive);
        }

        /// <summary>
        /// Update the HPS.View with the specified update type.
        /// </summary>
        /// <param name="updateType">The type of update.</param>
        public void Update(HPS.Window.UpdateType updateType)
        {
            if (GraphicsModel.HasCanvasBeenResized)
            {
                return;
            }

            HPSView.Update(updateType);
        }

        /// <summary>
        ///     Performs a synchronous Update of the  HPS View.
        /// </summary>
        public void SynchronousUpdate()
        {
            if (GraphicsModel.HasCanvasBeenResized)
            {
                return;
            }

            // Waits on the update notifier, so the calling thread is blocked until HPS finishes
            // the frame.
            HPSView.UpdateWithNotifier().Wait();
        }

        /// <summary>
        ///     Pushes selectability onto the current SegmentKey and adds the selectability to the top of the selectability stack.
        /// </summary>
        /// <param name="selectability">SelectabilityKit being used to make new selectability settings.</param>
        public void PushSelectability(SelectabilityKit selectability)
        {
            // The kit is applied first, and then the same kit object is kept on the stack so a
            // later pop can reapply it.
            SegmentKey.SetSelectability(selectability);
            _selectabilityStack.Push(selectability);
        }

        /// <summary>
        ///     Pushes selectability onto the current SegmentKey and adds the selectability to the top of the selectability stack.
        ///     This method obtains a lock for the operation in order to protect against concurrent modifications of the
        ///     stack.
        /// </summary>
        /// <param name="selectability">SelectabilityKit being used to make new selectability settings.</param>
        public void PushSelectabilitySafe(SelectabilityKit selectability)
        {
            // Callers that may run concurrently must use this Safe variant, or push inside their
            // own lock on SelectabilityLockObject.
            lock (SelectabilityLockObject)
            {
                PushSelectability(selectability);
            }
        }

        /// <summary>
        ///     Removes the selectability at the top of the GraphicsView's Selectability stack.
        /// </summary>
        public void PopSelectability()
        {
            // After disposal the segment may be gone, so pops are ignored.
            if (_wasDisposed)
                return;
            
            // Each pop must match an earlier push, because Stack.Pop throws on an empty stack.
            _selectabilityStack.Pop();
            // When the stack empties, selectability returns to the all-off default rather than the
            // HPS default of on.
            SegmentKey.SetSelectability(_selectabilityStack.Any() ? _selectabilityStack.Peek() : _defaultSelectability);
        }

        /// <summary>
        ///     Removes the selectability at the top of the GraphicsView's Selectability stack.
        ///     This method obtains a lock for the operation in order to protect against concurrent modifications of the
        ///     stack.
        /// </summary>
        public void PopSelectabilitySafe()
        {
            lock (SelectabilityLockObject)
            {
                PopSelectability();
            }
        }

        /// <summary>
        ///     Pushes visibility onto the current SegmentKey and adds it, combined with the current top of the visibility
        ///     stack, to the visibility stack.
        /// </summary>
        /// <param name="visibility">VisibilityKit being used to make new visibility settings.</param>
        public void PushVisibility(VisibilityKit visibility)
        {
            // The segment receives only the new kit on top of its current settings. The stack,
            // however, stores the merge of the previous top with the new kit, so each entry is
            // cumulative.
            SegmentKey.GetVisibilityControl().ApplyVisibility(visibility);
            _visibilityStack.Push(GetViewVisibilityStackTop().ApplyVisibility(visibility));
        }

        /// <summary>
        ///     Removes the visibility at the top of the GraphicsView's Visibility stack.
        /// </summary>
        public void PopVisibility()
        {
            // The segment is rebuilt from the configured base plus the new cumulative top. Simply
            // removing the popped kit from the segment would not restore the earlier settings.
            _visibilityStack.Pop();
            UpdateVisibility();
        }

        /// <summary>
        ///     Gets the Top of the Visibility Stack
        /// </summary>
        /// <returns>Returns the visibility stack's top</returns>
        private VisibilityKit GetViewVisibilityStackTop()
        {
            // An empty stack yields a fresh empty kit, so callers never need to check for an empty
            // stack.
            if (!_visibilityStack.Any()) { return new VisibilityKit(); }
            return _visibilityStack.Peek();
        }

        /// <summary>
        ///     Applies the current visibility stack.
        /// </summary>
        protected void UpdateVisibility()
        {
            // The configured visibility is reapplied first and the cumulative stack top layered
            // over it. Layers that were popped therefore drop out.
            SegmentKey.GetVisibilityControl().ApplyVisibility(_configuredVisibility, true).ApplyVisibility(GetViewVisibilityStackTop());
        }

        /// <summary>
        ///     Updates the key path.
        /// </summary>
        public void UpdateKeyPath()
        {
            // Every coordinate conversion goes through KeyPath. This must run after HPSView is
            // set, and again whenever the canvas layout, view or attached model changes.
            SprocketPath keypath = new SprocketPath(
                _canvas.Canvas,
                _canvas.GetAttachedLayout(),
                _hpsView.View,
                _hpsView.GetAttachedModel());

            KeyPath = keypath.GetKeyPath();
        }

        /// <summary>
        ///     Updates the window aspect ratio.
        /// </summary>
        public void UpdateWindowAspectRatio()
        {
            // A zero or negative size falls back to the pixel dimensions, which avoids dividing by
            // zero. A 1600 x 900 view gives about 1.78.
            WindowAspectRatio = (Width > 0 ? Width : PixelWidth) / (Height > 0 ? Height : PixelHeight);
            WindowSpaceOverlay.UpdateOverlayScale(WindowAspectRatio);
        }

        public virtual void ViewSizeChanged()
        {
            // The aspect ratio is refreshed first so the rulers and scale bar are laid out for the
            // new size.
            UpdateWindowAspectRatio();
            UpdateRulersAndScaleBar();
        }

        /// <summary>
        /// Updates the rulers and scale bar.
        /// </summary>
        public void UpdateRulersAndScaleBar()
        {
            UpdateRulers(GraphicsModel.DisplayRulers);
            UpdateScaleBar(GraphicsModel.DisplayScaleBar, GraphicsModel.ScaleBarLocation);
            UpdateCalibrationDisplay();
            // One redraw covers the rulers, scale bar and calibration changes together.
            Update();
        }

        /// <summary>
        ///     Cleanup memory to prevent leaks
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        ///     Stores a copy of the actual camera, to be used in transactions involving the current camera setting. The normal
        ///     camera parameter may have the field values altered if it is too small for the current camera position, which
        ///     might lead to incorrect transactions (if the camera position is not also altered)
        /// </summary>
        public void UpdateCameraKit()
        {
            CameraKit cameraKit;
            SegmentKey.ShowCamera(out cameraKit);
            // Holds the camera as the segment reports it, which is the value camera transactions
            // should use.
            TransactionCameraKit = cameraKit;
        }

        /// <summary>
        ///     Gets the key.
        /// </summary>
        /// <param name="highlightingKey">The highlighting key.</param>
        /// <returns></returns>
        public IncludeKey IncludeHighlightingSegmentToMarkup(SegmentKey highlightingKey)
        {
            return (HighlightingMarkupKey.IncludeSegment(highlightingKey));
        }

        /// <summary>
        ///     Gets the selection results at location.
        /// </summary>
        /// <param name="location">The location.</param>
        /// <param name="selectionResults">The selection results.</param>
        /// <returns></returns>
        public ulong GetSelectionResultsAtLocation(WindowPoint location, out SelectionResults selectionResults)
        {
            ulong numberOfElements;
            // The selectability push and pop share the lock, so the restricted settings exist only
            // for the duration of this pick and cannot interleave with other stack changes.
            lock (SelectabilityLockObject)
            {
                // Turn off selectability except for faces, markers, vertices, text and lines.
                PushSelectability(DisabledSelectability.SetFaces(Selectability.Value.On).SetMarkers(Selectability.Value.On)
                    .SetVertices(Selectability.Value.On).SetText(Selectability.Value.On)
                    .SetLines(Selectability.Value.On));
                // Get the element ids of the lowest selectable elements at location
                numberOfElements = WindowKey.GetSelectionControl()
                    .SelectByPoint(location, GraphicsModel.StyleManager.GeneralSelectionOptionsVisibleOnly, out selectionResults);
                // Restores the selectability that was in effect before the pick.
                PopSelectability();
            }

            return numberOfElements;
        }
    }
}
