using Caliburn.Micro;
using HPS;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Widgets;
using SpinFire.Graphics.Models.Widgets.Grids;
using SpinFire.Graphics.Models.Widgets.Rulers;
using SpinFire.Graphics.Models.Widgets.ScaleBars;
using Point = HPS.Point;

namespace SpinFire.Graphics
{
    /// <summary>
    /// The single view of a 2D document: the drawing seen from the front through the document's
    /// view, with the grid, rulers, scale bar and calibration display drawn over it.
    /// </summary>
    public class Graphics2DView : GraphicsView
    {
        private uint _pixelWidth;
        private uint _pixelHeight;
        private bool _gridZoomActive = true;

        /// <summary>True while the grid shows at this zoom: zooming in past its threshold hides it and clears this, zooming back out shows it again.</summary>
        public bool GetGridZoomActiveToggle() => _gridZoomActive;

        public void SetGridZoomActiveToggle(bool active) => _gridZoomActive = active;

        public Graphics2DView(IEventAggregator events, Graphics2DModel graphics2DModel)
            : base(events, graphics2DModel)
        {
            Graphics2DModel = graphics2DModel;
            HPSView = graphics2DModel.HPSView;
            SegmentKey = HPSView.GetSegmentKey();
            SegmentKey.ShowVisibility(out _configuredVisibility);
            MarkupsSegmentKey = SegmentKey.Subsegment("markups");
            HighlightingMarkupKey = MarkupsSegmentKey.Subsegment("highlighting");
            Overlay = new OverlayModel(SegmentKey);
            WindowSpaceOverlay = new WindowSpaceOverlayModel(SegmentKey);
            Canvas.AttachViewAsLayout(HPSView);
            UpdateKeyPath();
            UpdateViewSize();

            GridModel = new Grid2DModel(graphics2DModel, HPSView);
            graphics2DModel.GridModel = (Grid2DModel)GridModel;
            RulersModel = new Rulers2DModel(this);
            ScaleBarModel = new ScaleBar2DModel(this);
            CalibrationDisplayModel = new CalibrationDisplayModel(this);
        }

        public Graphics2DModel Graphics2DModel { get; }

        /// <summary>The interactive side of the view (operators, handles), set by the canvas that shows it.</summary>
        public IInteractive2DView Interactive2DView { get; set; }

        public override float Width
        {
            get
            {
                GetViewExtents(out float width, out _);
                return width;
            }
        }

        public override float Height
        {
            get
            {
                GetViewExtents(out _, out float height);
                return height;
            }
        }

        public override float PixelWidth => _pixelWidth;

        public override float PixelHeight => _pixelHeight;

        /// <summary>Reads the window's size in pixels; true when it changed.</summary>
        public bool UpdateViewSize()
        {
            WindowKey.GetWindowInfoControl().ShowPhysicalPixels(out uint width, out uint height);
            return UpdateViewSize((int)width, (int)height);
        }

        /// <summary>Takes the given window size in pixels; true when it changed.</summary>
        public bool UpdateViewSize(int width, int height)
        {
            if (width <= 0 || height <= 0 || (width == _pixelWidth && height == _pixelHeight))
                return false;
            _pixelWidth = (uint)width;
            _pixelHeight = (uint)height;
            UpdateWindowAspectRatio();
            return true;
        }

        /// <summary>The width and height of the drawing in world units.</summary>
        public void GetModelSize(out float width, out float height)
        {
            width = 0f;
            height = 0f;
            if (Graphics2DModel.ModelSegmentKey == null)
                return;
            Graphics2DModel.ModelSegmentKey.GetBoundingControl().ShowVolume(out SimpleSphere _, out SimpleCuboid cuboid);
            width = cuboid.max.x - cuboid.min.x;
            height = cuboid.max.y - cuboid.min.y;
        }

        public override void UpdateGrid()
        {
            GridModel?.UpdateGrid();
        }

        /// <summary>Shows the whole drawing, seen from the front.</summary>
        public override void ZoomFit(bool updateView = true)
        {
            HPSView.FitWorld();
            SegmentKey.ShowCamera(out CameraKit cameraKit);
            SetCamera(cameraKit, updateView);
        }

        public override void SetCamera(CameraKit cameraKit, bool updateView = true)
        {
            SegmentKey.SetCamera(cameraKit);
            UpdateCameraKit();
            UpdateScaleBarAndRulers();
            if (updateView)
                Update();
        }

        /// <summary>Centres the view on the box (two corners) and zooms so that it just fills the view.</summary>
        public override void FocusOn2DBox(Point[] box)
        {
            if (box == null || box.Length < 2)
                return;
            var center = new Point((box[0].x + box[1].x) / 2, (box[0].y + box[1].y) / 2, 0);
            float width = System.Math.Abs(box[1].x - box[0].x);
            float height = System.Math.Abs(box[1].y - box[0].y);
            DoFocusAndZoom(center, width, height);
        }

        public override void UpdateScaleBarAndRulers()
        {
            UpdateRulersAndScaleBar();
        }

        /// <summary>Draws the view into an image window of the view's size for export.</summary>
        public override bool GetExportImageOffScreenWindowKeys(out OffScreenWindowKey offScreenWindowKey)
        {
            offScreenWindowKey = null;
            if (_pixelWidth == 0 || _pixelHeight == 0)
                return false;
            offScreenWindowKey = Database.CreateOffScreenWindow(_pixelWidth, _pixelHeight);
            offScreenWindowKey.IncludeSegment(SegmentKey);
            return true;
        }

        /// <summary>The view's current camera.</summary>
        public CameraKit GetCamera()
        {
            SegmentKey.ShowCamera(out CameraKit cameraKit);
            return cameraKit;
        }
    }
}
