using System;
using System.Collections.Generic;
using System.Windows.Media;
using Caliburn.Micro;
using HPS;
using SpinFire.Common.Transactions;
using SpinFire.Common.Utilities;
using SpinFire.Controls.ExtendedWindowsFormsHost;
using SpinFire.Graphics.Controls;
using SpinFire.Graphics.Managers;
using SpinFire.Graphics.Messages;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Export;
using SpinFire.Graphics.Models.Import;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Data.Markups.Angular;
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.IO.Options.Visualization;
using SpinFire.Visualize.ExtendedHPS;
using Color = System.Windows.Media.Color;

namespace SpinFire.Graphics
{
    /// <summary>
    /// What a 3D and a 2D document share: the view control and its canvas, the markups, the
    /// undo stack, the units in which lengths are shown, the display settings and the screen
    /// updates. Lengths are held in the model's own (default) unit; <see cref="OriginalUnit"/>
    /// says how many millimetres that unit is.
    /// </summary>
    public abstract partial class GraphicsModel : IDisposable
    {
        #region Fields

        protected LengthUnit _lengthUnit = LengthUnit.Millimeters;
        protected AngularUnit _angularUnit = AngularUnit.Degrees;
        protected int _decimalPlaces = 2;
        private double _calibrationFactor = 1.0;
        protected StyleManager _styleManager;
        protected bool _displayAxisTriad;
        protected bool _displayNavigationCube;
        protected bool _displayRulers;
        protected bool _displayScaleBar;
        protected WidgetLocation _scaleBarLocation;
        protected bool _isGraphicsModelLoaded;
        protected bool _isStaticModel;
        /// <summary>While false, the canvas update calls do nothing (a batch of changes is under way).</summary>
        protected bool updateGraphicsViewEnabled = true;

        private MarkupsModel _markupsModel;
        private Model _hpsModel;
        private bool _disposed;

        #endregion

        #region Constructors

        protected GraphicsModel()
        {
            TransactionManager = new TransactionManager();
            TransformModel = new TransformModel(this);
        }

        #endregion

        #region Properties

        /// <summary>A 2D document is a drawing; every other model is a 3D document.</summary>
        public DocumentType Type => this is Graphics2DModel ? DocumentType.Document2D : DocumentType.Document3D;

        /// <summary>
        /// The older names some markups compare <see cref="Type"/> with: 3D graphics and PMI live in
        /// 3D documents, markup drawings in 2D ones.
        /// </summary>
        public static class GraphicsModelType
        {
            public const DocumentType Graphics3D = DocumentType.Document3D;
            public const DocumentType PMI = DocumentType.Document3D;
            public const DocumentType Markup = DocumentType.Document2D;
        }

        /// <summary>
        /// The application's events: a 3D model gets them when it is made, a 2D model (made by its
        /// reader) when its document is.
        /// </summary>
        public IEventAggregator Events { get; set; }

        /// <summary>The control that hosts the renderer's window and canvas.</summary>
        public SprocketsControl ViewControl { get; set; }

        /// <summary>The driver the model's window draws with.</summary>
        public HPS.Window.Driver GraphicsDriver => ViewControl?.Driver ?? HPS.Window.Driver.Default3D;

        /// <summary>An off-screen window of the given size drawn with the model's driver.</summary>
        public HPS.OffScreenWindowKey CreateOffScreenWindow(uint width, uint height) =>
            HPS.Database.CreateOffScreenWindow(width, height, new HPS.OffScreenWindowOptionsKit().SetDriver(GraphicsDriver));

        /// <summary>The WPF host of <see cref="ViewControl"/>.</summary>
        public ExtendedWindowsFormsHost GraphicsRegion { get; set; }

        public TransactionManager TransactionManager { get; }

        /// <summary>The transform the transform dialog and handles edit on this model's items.</summary>
        public TransformModel TransformModel { get; }

        public MarkupsModel MarkupsModel => _markupsModel ??= new MarkupsModel(this);

        public StyleManager StyleManager => _styleManager;

        /// <summary>The renderer's model the views show, made on first use; 2D documents hand theirs in.</summary>
        public Model HPSModel
        {
            get => _hpsModel ??= Factory.CreateModel(DocumentName ?? string.Empty);
            protected set => _hpsModel = value;
        }

        /// <summary>The segment of <see cref="HPSModel"/>, which holds the document's geometry.</summary>
        public SegmentKey ModelSegmentKey => HPSModel.GetSegmentKey();

        public abstract GraphicsView SelectedGraphicsView { get; }

        public abstract GraphicsView[] GraphicsViews { get; }

        /// <summary>The segment the layout (the views' arrangement) draws into.</summary>
        protected abstract SegmentKey LayoutSegmentKey { get; }

        public virtual RegisterChangesUtilities.State State { get; protected set; }

        public ImportConfigurationModel ImportConfigurationModel { get; set; }

        /// <summary>The configurations of the file being imported into this model; null once the import is done.</summary>
        public ImportConfigurationsModel ImportConfigurationsModel { get; set; }

        public string FilePath { get; set; }

        public string DocumentName { get; set; }

        public Guid DocumentGuid { get; set; } = Guid.NewGuid();

        /// <summary>The id under which telemetry events of this document are recorded.</summary>
        public string TelemetryId { get; set; } = Guid.NewGuid().ToString();

        public bool IsPellenixLegacyFile { get; set; }

        /// <summary>The version of the product file this model was read from; 0 when not read from one.</summary>
        public int LoadedFileVersion { get; set; }

        public int MaxNumberOfGraphicsViews { get; protected set; } = 4;

        /// <summary>How many millimetres one unit of the model is (1 for millimetres, 25.4 for inches).</summary>
        public double OriginalUnit { get; protected set; } = 1.0;

        /// <summary>The unit in which lengths are shown.</summary>
        public LengthUnit LengthUnit
        {
            get => _lengthUnit;
            set
            {
                _lengthUnit = value;
                Events?.PublishOnUIThread(new LengthUnitMessage());
            }
        }

        public string LengthUnitAbbreviation => _lengthUnit.GetAbbreviation();

        public AngularUnit AngularUnit
        {
            get => _angularUnit;
            set
            {
                _angularUnit = value;
                Events?.PublishOnUIThread(new AngularUnitMessage());
            }
        }

        public string AngularUnitAbbreviation => _angularUnit.GetAbbreviation();

        public int DecimalPlaces
        {
            get => _decimalPlaces;
            set
            {
                _decimalPlaces = value;
                Events?.PublishOnUIThread(new DecimalPlacesMessage());
            }
        }

        /// <summary>The format string of a shown number: fixed point with <see cref="DecimalPlaces"/>.</summary>
        public string PrecisionString => "F" + _decimalPlaces;

        /// <summary>The scale by which measured lengths are multiplied before they are shown (1 = uncalibrated).</summary>
        public double CalibrationFactor
        {
            get => _calibrationFactor;
            set
            {
                _calibrationFactor = value;
                Events?.PublishOnUIThread(new CalibrationFactorChangedMessage());
            }
        }

        public LengthUnit GridRulerUnit { get; set; } = LengthUnit.Millimeters;

        public bool DisplayGrid { get; set; }

        public bool DisplayRulers
        {
            get => _displayRulers;
            set => _displayRulers = value;
        }

        public bool DisplayScaleBar
        {
            get => _displayScaleBar;
            set => _displayScaleBar = value;
        }

        public WidgetLocation ScaleBarLocation
        {
            get => _scaleBarLocation;
            set => _scaleBarLocation = value;
        }

        public virtual Color SelectablePointColor { get; set; }
        public Color HighlightColor { get; set; }
        public Color GridLineColor { get; set; }
        public Color MarkupLineColor { get; set; }
        public Color MarkupArrowColor { get; set; }
        public Color LabelsTextColor { get; set; }
        public Color LabelsBackgroundColor { get; set; }
        public Common.Models.FontModel LabelsTextFont { get; set; }
        public Color RulerBackgroundColor { get; set; }
        public Color RulerTextColor { get; set; }
        public Color WindowBackgroundColor { get; protected set; }

        public bool IsExplorerVisible { get; set; }
        public double ExplorerWidth { get; set; }
        public bool IsLockToolEnabled { get; set; }
        public bool ShowMeasurementInformationPanel { get; set; }
        public bool ShowNoteInformationPanel { get; set; }
        public bool DoubleClickZoomFitEnabled { get; set; }
        public bool IsLayoutUpdating { get; set; }

        /// <summary>True while a screenshot is drawn, so overlays meant for the screen stay out of it.</summary>
        public bool CreatingScreenshot { get; set; }
        public int ScreenshotWidth { get; set; }
        public int ScreenshotHeight { get; set; }
        /// <summary>The size of the view on screen when a screenshot of another size is drawn.</summary>
        public System.Drawing.Size DisplayViewSize { get; set; }
        public bool HasCanvasBeenResized { get; set; }
        public bool UsePrintRegion { get; set; }
        /// <summary>True while only a part of the view (a sub-region) is drawn.</summary>
        public bool UsingSubregion { get; set; }
        public int PrintRegionWidth { get; set; }
        public int PrintRegionHeight { get; set; }

        #endregion

        #region Events

        /// <summary>Raised when the transparency of assembly items changes (items, new transparency).</summary>
        public event Action<List<object>, float> AlphaForAssemblyItemUpdated;

        #endregion

        #region Units

        /// <summary>How many millimetres one <paramref name="lengthUnit"/> is.</summary>
        public static double GetMillimetersPerUnit(LengthUnit lengthUnit)
        {
            switch (lengthUnit)
            {
                case LengthUnit.Nanometers: return 1e-6;
                case LengthUnit.Micrometers: return 1e-3;
                case LengthUnit.Millimeters: return 1.0;
                case LengthUnit.Centimeters: return 10.0;
                case LengthUnit.Meters: return 1000.0;
                case LengthUnit.Kilometers: return 1e6;
                case LengthUnit.MicroInches: return 25.4e-6;
                case LengthUnit.Mils: return 0.0254;
                case LengthUnit.Inches: return 25.4;
                case LengthUnit.Feet: return 304.8;
                case LengthUnit.Miles: return 1609344.0;
                default: throw new NotImplementedException($"lengthUnit: {lengthUnit}");
            }
        }

        /// <summary>
        /// Takes the model's unit from the size of its unit in millimetres, as the importer reports it.
        /// A size that is not positive leaves millimetres.
        /// </summary>
        public void InitializeLengthUnits(double originalUnit)
        {
            OriginalUnit = originalUnit > 0 && !double.IsNaN(originalUnit) ? originalUnit : 1.0;
        }

        /// <summary>Converts a length in the model's unit to <paramref name="lengthUnit"/>; NaN and infinity stay as they are.</summary>
        public double ConvertLengthFromDefaultToSpecifiedUnit(double value, LengthUnit lengthUnit)
        {
            if (double.IsNaN(value) || double.IsInfinity(value))
                return value;
            return value * OriginalUnit / GetMillimetersPerUnit(lengthUnit);
        }

        /// <summary>Converts a length in <paramref name="lengthUnit"/> to the model's unit.</summary>
        public double ConvertLengthFromSpecifiedToDefaultUnit(double value, LengthUnit lengthUnit)
        {
            if (double.IsNaN(value) || double.IsInfinity(value))
                return value;
            return value * GetMillimetersPerUnit(lengthUnit) / OriginalUnit;
        }

        /// <summary>Converts a length in the shown unit (<see cref="LengthUnit"/>) to the model's unit.</summary>
        public double ConvertLengthFromActiveToDefaultUnit(double value)
        {
            return ConvertLengthFromSpecifiedToDefaultUnit(value, _lengthUnit);
        }

        /// <summary>Converts a length in the model's unit to the shown unit (<see cref="LengthUnit"/>).</summary>
        public double ConvertLengthFromDefaultToActiveUnit(double value)
        {
            return ConvertLengthFromDefaultToSpecifiedUnit(value, _lengthUnit);
        }

        /// <summary>A length in the model's unit as shown: in the active unit and precision, optionally with "L = ".</summary>
        public string GetDisplayLength(double length, bool displayUnits, bool showTitle) =>
            MarkupUtilities.FormatLength(this, _lengthUnit, displayUnits, length, _decimalPlaces, showTitle);

        /// <summary>An area in the model's square unit as shown: in the active unit and precision, optionally with its title.</summary>
        public string GetDisplayArea(double area, bool displayUnits, bool showTitle)
        {
            string text = MarkupUtilities.FormatArea(this, _lengthUnit, displayUnits, area, _decimalPlaces);
            return showTitle ? text : text.Substring(text.IndexOf(" = ", StringComparison.Ordinal) + 3);
        }

        /// <summary>Converts an area in the model's square unit to the square of <paramref name="lengthUnit"/>.</summary>
        public double ConvertAreaFromDefaultToSpecifiedUnit(double value, LengthUnit lengthUnit)
        {
            if (double.IsNaN(value) || double.IsInfinity(value))
                return value;
            double factor = OriginalUnit / GetMillimetersPerUnit(lengthUnit);
            return value * factor * factor;
        }

        /// <summary>
        /// The ratio of the model's unit to millimetres; false when the model is in millimetres
        /// already, so that callers only rescale when there is something to rescale.
        /// </summary>
        public bool GetImportedUnitsRatio(out double ratio)
        {
            ratio = OriginalUnit;
            return Math.Abs(OriginalUnit - 1.0) > 1e-9;
        }

        /// <summary>Shows a point in the shown unit, with or without its abbreviation.</summary>
        public virtual string GetDisplayPoint(Point point, bool displayUnits = true)
        {
            string text = MarkupUtilities.FormatPoint(this, _lengthUnit, point.x, point.y, point.z, _decimalPlaces);
            return displayUnits ? $"{text} {LengthUnitAbbreviation}" : text;
        }

        #endregion

        #region Measurement popups

        protected void ShowMeasurementPopup(string content)
        {
            Events?.PublishOnUIThread(new UpdateMeasurementPopupMessage(true, content));
        }

        /// <summary>Hides the popup that shows the value being measured.</summary>
        public void HideMeasurementPopup()
        {
            Events?.PublishOnUIThread(new UpdateMeasurementPopupMessage(false, null));
        }

        /// <summary>Shows a distance (in the model's unit) in the shown unit, calibrated.</summary>
        public void ShowDistancePopup(double distance, DistanceType distanceType)
        {
            ShowMeasurementPopup(MarkupUtilities.FormatDistance(this, _lengthUnit, true, distance, distanceType, _decimalPlaces));
        }

        public void ShowLengthPopup(double length)
        {
            ShowMeasurementPopup(MarkupUtilities.FormatLength(this, _lengthUnit, true, length, _decimalPlaces));
        }

        /// <summary>Shows an angle given in radians in the shown angular unit.</summary>
        public void ShowAnglePopup(double angle)
        {
            ShowMeasurementPopup(MarkupUtilities.FormatAngle(_angularUnit, true, angle, _decimalPlaces));
        }

        /// <summary>Shows a point's coordinates, relative to the coordinate system when one is given.</summary>
        public void ShowCoordinatePopup(Point point, CoordinateSystemModel coordinateSystemModel)
        {
            if (coordinateSystemModel != null)
                point = new Point(coordinateSystemModel.GetRelativePositionX(point.x, point.y, point.z),
                    coordinateSystemModel.GetRelativePositionY(point.x, point.y, point.z),
                    coordinateSystemModel.GetRelativePositionZ(point.x, point.y, point.z));
            ShowMeasurementPopup(MarkupUtilities.FormatPoint(this, _lengthUnit, point.x, point.y, point.z, _decimalPlaces));
        }

        public void ShowCircularArcDiameterPopup(Point center, double diameter, bool showCenterPointCoordinates)
        {
            ShowMeasurementPopup(MarkupUtilities.FormatCircularArcDiameter(this, _lengthUnit, true, center, diameter, _decimalPlaces, showCenterPointCoordinates));
        }

        public void ShowEllipticalArcDiameterPopup(Point center, double diameterX, double diameterY, bool showCenterPointCoordinates)
        {
            ShowMeasurementPopup(MarkupUtilities.FormatEllipticalArcDiameter(this, _lengthUnit, true, center, diameterX, diameterY, _decimalPlaces, showCenterPointCoordinates));
        }

        public void ShowCircularArcRadiusPopup(Point center, double radius, bool showCenterPointCoordinates)
        {
            ShowMeasurementPopup(MarkupUtilities.FormatCircularArcRadius(this, _lengthUnit, true, center, radius, _decimalPlaces, showCenterPointCoordinates));
        }

        public void ShowEllipticalArcRadiusPopup(Point center, double radiusX, double radiusY, bool showCenterPointCoordinates)
        {
            ShowMeasurementPopup(MarkupUtilities.FormatEllipticalArcRadius(this, _lengthUnit, true, center, radiusX, radiusY, _decimalPlaces, showCenterPointCoordinates));
        }

        /// <summary>Shows (or hides) a markup's comments next to the given corner of the window.</summary>
        public void UpdateCommentPopup(bool showPopup, string comments, double cornerX, double cornerY)
        {
            Events?.PublishOnUIThread(new UpdateCommentPopupMessage(showPopup, comments, cornerX, cornerY));
        }

        #endregion

        #region Undo

        public void Push(Transaction transaction)
        {
            TransactionManager.Push(transaction);
        }

        /// <summary>How many undoable actions the model holds (changes since then show as a different count).</summary>
        public int RecentActionCount => TransactionManager.GetChanges().Length;

        /// <summary>Records the selected view's camera move since the last recorded camera as one undo step.</summary>
        public void AddCameraTransaction()
        {
            if (SelectedGraphicsView != null &&
                Models.Views.AssemblyItemStates.ResetStateModel.CreateResetToDefaultCameraTransaction(SelectedGraphicsView) is Transaction transaction)
                Push(transaction);
        }

        #endregion

        #region Canvas updates

        private bool UpdateCanvas(Window.UpdateType updateType, bool synchronous)
        {
            HpsCanvasModel canvas = ViewControl?.Canvas;
            if (!updateGraphicsViewEnabled || canvas == null)
                return false;

            if (synchronous)
                canvas.UpdateWithNotifier(updateType).Wait();
            else
                canvas.Update(updateType);
            return true;
        }

        public void UpdateCanvas() => UpdateCanvas(Window.UpdateType.Default, false);

        public void RefreshUpdateCanvas() => UpdateCanvas(Window.UpdateType.Refresh, false);

        public void ExhaustiveUpdateCanvas() => UpdateCanvas(Window.UpdateType.Exhaustive, false);

        public void CompleteUpdateCanvas() => UpdateCanvas(Window.UpdateType.Complete, false);

        public bool SynchronousUpdateCanvas() => UpdateCanvas(Window.UpdateType.Default, true);

        public void SynchronousRefreshUpdateCanvas() => UpdateCanvas(Window.UpdateType.Refresh, true);

        #endregion

        #region Virtual members

        /// <summary>Sets up what the views need once they exist: the styles and the layout size.</summary>
        public virtual void Initialize()
        {
            // The portfolio paints hidden-line faces in this colour, so that they hide the lines behind them.
            _styleManager ??= new StyleManager(WindowBackgroundColor);
            SegmentStyleManager.SetDrawingConditions(ModelSegmentKey);
            UpdateHighlightColorSegmentStyle();
            UpdateLayoutSize();
            _isGraphicsModelLoaded = true;
        }

        public virtual void ZoomFit(bool updateView = true)
        {
            SelectedGraphicsView?.ZoomFit(updateView);
        }

        public virtual void UpdateGrid()
        {
            foreach (GraphicsView graphicsView in GraphicsViews)
                graphicsView?.UpdateGrid();
        }

        public virtual void ToggleGrid()
        {
            DisplayGrid = !DisplayGrid;
            UpdateGrid();
            UpdateCanvas();
        }

        public virtual void SetBackgroundColor(Color color)
        {
            SetWindowBackgroundColor(color);
            UpdateCanvas();
        }

        /// <summary>Paints the window behind every view in one colour.</summary>
        public void SetWindowBackgroundColor(Color color)
        {
            WindowBackgroundColor = color;
            LayoutSegmentKey?.GetMaterialMappingControl().SetWindowColor(new RGBAColor(color.ScR, color.ScG, color.ScB, color.ScA));
        }

        public virtual void UpdateLanguage()
        {
        }

        /// <summary>Marks the current state as the saved one.</summary>
        public virtual void CommitChanges()
        {
            State = RegisterChangesUtilities.State.Unchanged;
        }

        public virtual void ApplyExportSettings(PellenixExportModel pellenixExportModel)
        {
        }

        public abstract void DrawMarkup(MarkupModel markupModel);

        protected abstract void DrawMarkups();

        public virtual HPS.Component GetComponentFromKey(Key key)
        {
            return null;
        }

        protected virtual void UpdateLayoutSize()
        {
            if (ViewControl != null)
                UpdateLayoutSize(ViewControl.Width, ViewControl.Height);
        }

        protected virtual void UpdateLayoutSize(int width, int height)
        {
        }

        protected virtual void UpdateHighlightColorSegmentStyle()
        {
        }

        /// <summary>Makes the view a screenshot is drawn from, with the model attached to it.</summary>
        protected abstract HpsViewModel PrepareHPSViewForScreenshot(out LightsModel lightsModel, Model model);

        /// <summary>Tells listeners that the transparency of the given items changed.</summary>
        public void NotifyAlphaForAssemblyItemUpdated(List<object> assemblyItems, float alpha)
        {
            AlphaForAssemblyItemUpdated?.Invoke(assemblyItems, alpha);
        }

        /// <summary>
        /// Finds the link by which <paramref name="parentSegmentKey"/> includes
        /// <paramref name="segmentKey"/>; null when it includes it nowhere.
        /// </summary>
        public static IncludeKey? GetIncludeKey(SegmentKey segmentKey, SegmentKey parentSegmentKey)
        {
            if (segmentKey == null || parentSegmentKey == null)
                return null;

            parentSegmentKey.ShowIncludes(out IncludeKey[] includes);
            foreach (IncludeKey include in includes ?? Array.Empty<IncludeKey>())
            {
                if (include.GetTarget().Equals(segmentKey))
                    return include;
            }
            return null;
        }

        #endregion

        #region Dispose

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            if (disposing)
            {
                TransactionManager.Dispose();
                ViewControl = null;
                GraphicsRegion = null;
            }
            _disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}

namespace SpinFire.Graphics
{
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Threading.Tasks;
    using System.Windows.Media.Imaging;
    using Caliburn.Micro;
    using HPS;
    using SpinFire.Common.Utilities;
    using SpinFire.Graphics.Messages;
    using SpinFire.Graphics.Models;
    using SpinFire.Visualize.ExtendedHPS;

    public abstract partial class GraphicsModel
    {
        /// <summary>The size of the picture saved with a document.</summary>
        public const uint ThumbnailSize = 256;

        private SegmentKey _userCreatedGeometrySegmentKey;
        private SegmentKey _highlightedVerticesKey;
        private SegmentKey _conesSegmentKey;

        /// <summary>The segment that holds the lines and shells scripts add to the document.</summary>
        public SegmentKey UserCreatedGeometrySegmentKey => _userCreatedGeometrySegmentKey ??= ModelSegmentKey.Subsegment("user geometry");

        /// <summary>True while scripts have added geometry to the document.</summary>
        public bool HasUserGeometry => _userCreatedGeometrySegmentKey != null && _userCreatedGeometrySegmentKey.ShowSubsegments() > 0;

        /// <summary>Removes all geometry scripts added, in one sweep of their segment.</summary>
        public void DeleteUserGeometry()
        {
            _userCreatedGeometrySegmentKey?.Delete();
            _userCreatedGeometrySegmentKey = null;
        }

        /// <summary>The style segment by which picked vertices are highlighted.</summary>
        public SegmentKey HighlightedVerticesKey => _highlightedVerticesKey ??= CreateHighlightStyleSegment("highlighted vertices");

        /// <summary>The style segment by which the cones of a picked vertex are highlighted.</summary>
        public SegmentKey ConesSegmentKey => _conesSegmentKey ??= CreateHighlightStyleSegment("cones");

        private SegmentKey CreateHighlightStyleSegment(string name)
        {
            SegmentKey segmentKey = Database.CreateRootSegment();
            segmentKey.SetName(name);
            var color = new RGBAColor(HighlightColor.R / 255f, HighlightColor.G / 255f, HighlightColor.B / 255f, 1f);
            segmentKey.GetMaterialMappingControl().SetMarkerColor(color).SetLineColor(color).SetFaceColor(color);
            segmentKey.GetVisibilityControl().SetMarkers(true);
            return segmentKey;
        }

        /// <summary>The mouse button that selects (and turns the camera) in the document's views.</summary>
        public MouseButtons SelectionTriggerMouseButtons { get; set; } = MouseButtons.ButtonLeft();

        /// <summary>Asks the application to show the context menu of the selected view.</summary>
        public void ShowGraphicsViewContextMenu()
        {
            Events?.PublishOnUIThread(new GraphicsViewSelectedMessage(true));
        }

        /// <summary>
        /// The document drawn off screen at the given size: through the view <see cref="PrepareHPSViewForScreenshot"/>
        /// makes of the given model (the document's own by default), looking through the given camera if any.
        /// </summary>
        public Bitmap GetOffScreenWindowScreenshot(uint width, uint height, CameraKit cameraKit, Model model = null)
        {
            HpsViewModel hpsView = PrepareHPSViewForScreenshot(out LightsModel _, model ?? HPSModel);
            if (cameraKit != null)
                hpsView.GetSegmentKey().SetCamera(cameraKit);
            OffScreenWindowKey offScreenWindowKey = CreateOffScreenWindow(Math.Max(width, 1), Math.Max(height, 1));
            IncludeKey includeKey = offScreenWindowKey.IncludeSegment(hpsView.GetSegmentKey());
            offScreenWindowKey.UpdateWithNotifier(HPS.Window.UpdateType.Complete).Wait();
            offScreenWindowKey.GetWindowOptionsControl().ShowImage(HPS.Image.Format.RGBA, out ImageKit imageKit);
            includeKey.Delete();
            offScreenWindowKey.Delete();
            return ToBitmap(imageKit);
        }

        /// <summary>The document drawn off screen at the given size through the selected view's camera, as PNG data.</summary>
        public MemoryStream GetOffScreenWindowScreenshot(System.Drawing.Size size)
        {
            CameraKit cameraKit = null;
            SelectedGraphicsView?.SegmentKey.ShowCamera(out cameraKit);
            var stream = new MemoryStream();
            using (Bitmap bitmap = GetOffScreenWindowScreenshot((uint)size.Width, (uint)size.Height, cameraKit))
                bitmap.Save(stream, ImageFormat.Png);
            stream.Position = 0;
            return stream;
        }

        /// <summary>The document's picture (fitted, without the layout's widgets) at thumbnail size.</summary>
        public virtual BitmapImage GetScreenshotWithoutLayout()
        {
            using (Bitmap bitmap = GetOffScreenWindowScreenshot(ThumbnailSize, ThumbnailSize, null))
                return bitmap.ToBitmapImage();
        }

        /// <summary>The selected view's picture at the given size (the canvas' size when 0).</summary>
        public Bitmap GetWindowImage(int width, int height, bool forceResizeCanvas)
        {
            if (width <= 0 || height <= 0)
            {
                width = ViewControl?.Width ?? 0;
                height = ViewControl?.Height ?? 0;
            }
            CameraKit cameraKit = null;
            SelectedGraphicsView?.SegmentKey.ShowCamera(out cameraKit);
            if (cameraKit != null && !forceResizeCanvas && ViewControl != null && ViewControl.Width > 0 && ViewControl.Height > 0)
            {
                // Without resizing, the picture shows what the canvas shows, only scaled: the field keeps the canvas' aspect.
                cameraKit.ShowField(out float fieldWidth, out float fieldHeight);
                float canvasAspect = ViewControl.Width / (float)ViewControl.Height, imageAspect = width / (float)height;
                if (imageAspect > canvasAspect)
                    cameraKit.SetField(fieldHeight * imageAspect, fieldHeight);
                else
                    cameraKit.SetField(fieldWidth, fieldWidth / imageAspect);
            }
            return GetOffScreenWindowScreenshot((uint)width, (uint)height, cameraKit);
        }

        /// <summary>The selected view's picture at the given size, made off the calling thread.</summary>
        public Task<BitmapImage> GetScreenshotAsync(int width, int height)
        {
            return Task.Run(() =>
            {
                using (Bitmap bitmap = GetWindowImage(width, height, false))
                {
                    BitmapImage bitmapImage = bitmap.ToBitmapImage();
                    bitmapImage.Freeze();
                    return bitmapImage;
                }
            });
        }

        /// <summary>A bitmap of the renderer's image (RGBA rows, top row first).</summary>
        private static Bitmap ToBitmap(ImageKit imageKit)
        {
            imageKit.ShowSize(out uint width, out uint height);
            imageKit.ShowData(out byte[] rgba);
            var bitmap = new Bitmap((int)Math.Max(width, 1), (int)Math.Max(height, 1), PixelFormat.Format32bppArgb);
            if (rgba.Length < width * height * 4)
                return bitmap;
            var bgra = new byte[rgba.Length];
            for (int i = 0; i + 3 < rgba.Length; i += 4)
            {
                bgra[i] = rgba[i + 2];
                bgra[i + 1] = rgba[i + 1];
                bgra[i + 2] = rgba[i];
                bgra[i + 3] = rgba[i + 3];
            }
            BitmapData bitmapData = bitmap.LockBits(new System.Drawing.Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            for (int row = 0; row < height; row++)
                Marshal.Copy(bgra, row * (int)width * 4, bitmapData.Scan0 + row * bitmapData.Stride, (int)width * 4);
            bitmap.UnlockBits(bitmapData);
            return bitmap;
        }
    }
}
