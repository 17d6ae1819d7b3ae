using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using HPS;
using SpinFire.Common.EventArguments;
using SpinFire.Common.Interfaces;
using SpinFire.Common.Transactions;
using SpinFire.Common.Utilities;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Models.Views;
using SpinFire.Graphics.Models.Views.AssemblyItemStates;
using SpinFire.Graphics.Models.Views.Serialization;
using SpinFire.Graphics.Models.Widgets;
using SpinFire.IO.Utilities;
using SpinFire.Visualize.Utilities;
using CameraModel = SpinFire.IO.Models.StandardViews.CameraModel;
using SpinFire.IO.Options.Visualization;
using SpinFire.Visualize.ExtendedHPS;
using Color = System.Windows.Media.Color;
using Point = HPS.Point;
using Vector = HPS.Vector;

namespace SpinFire.Graphics
{
    /// <summary>
    /// One of the views of a 3D document: a view of the document's model with its own camera,
    /// its own states of the assembly items (its geometry data), its section and the markups and
    /// user view it shows.
    /// </summary>
    public partial class Graphics3DView : GraphicsView, IRegisterChanges
    {
        /// <summary>
        /// The direction a view looks from. The first members follow
        /// <see cref="SpinFire.IO.Utilities.StandardViewsUtilities.CameraDirection"/>, so that a
        /// standard view's direction converts by value.
        /// </summary>
        public enum CameraDirection
        {
            Default,
            Front,
            Back,
            Left,
            Right,
            Top,
            Bottom,
            Custom,
            CrossSection,
            ZDirection,
            Standard2D,
            PivotView,
            Isometric,
            Free,
            None,
        }

        private readonly Visualization3DOptions _visualization3DOptions;
        private GeometryData _geometryData;
        private Dictionary<AssemblyItemModel, bool> _savedVisibility;
        private RegisterChangesUtilities.State _state;
        private bool _sectionCutZoomActive;

        public Graphics3DView(IEventAggregator events, Graphics3DModel graphics3DModel, int index, string viewName,
            Visualization3DOptions visualization3DOptions)
            : base(events, graphics3DModel)
        {
            Graphics3DModel = graphics3DModel;
            Index = index;
            Name = viewName;
            _visualization3DOptions = visualization3DOptions;

            HPSView = HpsViewFactory.Create(viewName);
            HPSView.AttachModel(graphics3DModel.HPSModel);
            SegmentKey = HPSView.GetSegmentKey();
            // Segments of this view only show under the view's own condition.
            SegmentKey.GetConditionControl().AddCondition(viewName);
            SegmentKey.ShowVisibility(out _configuredVisibility);
            MarkupsSegmentKey = SegmentKey.Subsegment("markups");
            HighlightingMarkupKey = MarkupsSegmentKey.Subsegment("highlighting");
            SectionSegmentKey = SegmentKey.Subsegment("section");
            SectionCutGeometrySegmentKey = SegmentKey.Subsegment("section cut geometry");
            Overlay = new OverlayModel(SegmentKey);
            WindowSpaceOverlay = new WindowSpaceOverlayModel(SegmentKey);
            UpdateKeyPath();
            GridModel = new Models.Widgets.Grids.Grid3DModel(graphics3DModel, HPSView);
            RulersModel = new Models.Widgets.Rulers.Rulers3DModel(this);
            ScaleBarModel = new Models.Widgets.ScaleBars.ScaleBarModel(this);

            _geometryData = new GeometryData();
            CameraDirectionMode = CameraDirection.Default;

            if (visualization3DOptions != null)
            {
                AxisTriadModel = new AxisTriadModel(this, CameraDirectionMode, visualization3DOptions);
                Models.Views.StandardViewItemModel[] standardViews = StandardViewsUtilities.GetDefaultStandardViews().StandardViewItemModels
                    .Select(view => new Models.Views.StandardViewItemModel(view)).ToArray();
                NavigationCubeModel = new NavigationCubeModel(this, CameraDirectionMode, visualization3DOptions, standardViews);
            }
            IsInitialized = true;
        }

        #region Properties

        private double _currentZoom;
        private RenderingEffectsModel _renderingEffectsModel;

        public Graphics3DModel Graphics3DModel { get; }

        /// <summary>The place of the view among the document's views.</summary>
        public int Index { get; }

        public string Name { get; }

        public AxisTriadModel AxisTriadModel { get; }

        public NavigationCubeModel NavigationCubeModel { get; }

        /// <summary>The view's shadows, reflection and post-process effects (set up when first used, once the window exists).</summary>
        public RenderingEffectsModel RenderingEffectsModel => _renderingEffectsModel ??= new RenderingEffectsModel(Graphics3DModel, this);

        /// <summary>False while the view waits to be set up again (its layout changed).</summary>
        public bool IsInitialized { get; set; }

        /// <summary>True unless the view shows a flat (2D) or cross-section view of the model.</summary>
        public bool Is3DView => CameraDirectionMode != CameraDirection.Standard2D && CameraDirectionMode != CameraDirection.CrossSection;

        /// <summary>True when the view shows a cross section or a section profile, where the section cannot be moved.</summary>
        public bool IsCrossSectionOrProfileView => CameraDirectionMode == CameraDirection.CrossSection || ViewItemModel is SectionProfilesViewItemModel;

        /// <summary>The interactive side of the view (operators, magnifier), set by the canvas that shows it.</summary>
        public IInteractive3DView Interactive3DView { get; set; }

        /// <summary>The segment the section's cutting planes are inserted in.</summary>
        public SegmentKey SectionSegmentKey { get; }

        /// <summary>The segment the lines of a section cut are gathered in.</summary>
        public SegmentKey SectionCutGeometrySegmentKey { get; }

        /// <summary>The states of the assembly items in this view.</summary>
        public GeometryData GeometryData
        {
            get => _geometryData;
            set => ChangeGeometryData(value);
        }

        public RegisterChangesDictionary<AssemblyItemModel, AssemblyItemState> AssemblyItemStatesByAssemblyItemModel =>
            _geometryData.AssemblyItemStatesByAssemblyItemModel;

        /// <summary>The user view shown in this view, or null.</summary>
        public UserViewItemModel UserViewItemModel => ViewItemModel as UserViewItemModel;

        /// <summary>The direction the view was last set to look from.</summary>
        public CameraDirection CameraDirectionMode { get; set; }

        /// <summary>The direction the camera looks in (from its position to its target), of length 1.</summary>
        public Vector CameraDirectionVector
        {
            get
            {
                SegmentKey.ShowCamera(out CameraKit cameraKit);
                cameraKit.ShowPosition(out Point position);
                cameraKit.ShowTarget(out Point target);
                return (target - position).Normalize();
            }
        }

        public bool IsOrthographicView
        {
            get
            {
                SegmentKey.ShowCamera(out CameraKit cameraKit);
                return cameraKit.ShowProjection(out Camera.Projection projection) && projection == Camera.Projection.Orthographic;
            }
        }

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

        public override float PixelWidth => Graphics3DModel.ViewControl?.Width ?? 0;

        public override float PixelHeight => Graphics3DModel.ViewControl?.Height ?? 0;

        public RegisterChangesUtilities.State State
        {
            get => _state;
            private set
            {
                if (_state == value)
                    return;
                RegisterChangesUtilities.State oldState = _state;
                _state = value;
                StateChanged?.Invoke(this, new StateChangedEventArgs(oldState, value));
            }
        }

        public event EventHandler<StateChangedEventArgs> StateChanged;

        #endregion

        #region Cameras

        /// <summary>The camera of a standard view: looking along its direction at the origin, with its up direction.</summary>
        public static CameraKit CameraFromModel(CameraModel cameraModel)
        {
            var look = cameraModel.LookDirection;
            var up = cameraModel.UpDirection;
            CameraKit cameraKit = GetDefaultCamera();
            cameraKit.SetPosition(new Point((float)-look.X, (float)-look.Y, (float)-look.Z))
                .SetTarget(new Point(0, 0, 0))
                .SetUpVector(new Vector((float)up.X, (float)up.Y, (float)up.Z))
                .SetProjection(GetHPSCameraProjection(cameraModel.Projection));
            return cameraKit;
        }

        /// <summary>The camera a new view starts with: from the (1, 1, 1) corner, Y up.</summary>
        public static CameraKit GetDefaultCamera()
        {
            return CameraKit.GetDefault()
                .SetPosition(new Point(1, 1, 1))
                .SetTarget(new Point(0, 0, 0))
                .SetUpVector(new Vector(0, 1, 0))
                .SetField(1, 1)
                .SetProjection(Camera.Projection.Perspective);
        }

        /// <summary>Where the default camera stands, which way is up for it and what it looks at.</summary>
        public static void GetDefaultCamera(out Point position, out Vector upVector, out Point target)
        {
            CameraKit cameraKit = GetDefaultCamera();
            cameraKit.ShowPosition(out position);
            cameraKit.ShowUpVector(out upVector);
            cameraKit.ShowTarget(out target);
        }

        public override void SetCamera(CameraKit cameraKit, bool updateView = true)
        {
            SegmentKey.SetCamera(cameraKit);
            UpdateCameraKit();
            UpdateScaleBarAndRulers();
            if (updateView)
                Update();
        }

        /// <summary>Shows the whole model from the current direction.</summary>
        public override void ZoomFit(bool updateView = true)
        {
            HPSView.FitWorld();
            SegmentKey.ShowCamera(out CameraKit cameraKit);
            SetCamera(cameraKit, updateView);
        }

        /// <summary>Looks at the box (two corners) from the current direction so that it just fills the view.</summary>
        public override void FocusOn2DBox(Point[] box)
        {
            if (box == null || box.Length < 2)
                return;
            var center = new Point((box[0].x + box[1].x) / 2, (box[0].y + box[1].y) / 2, (box[0].z + box[1].z) / 2);
            DoFocusAndZoom(center, Math.Abs(box[1].x - box[0].x), Math.Abs(box[1].y - box[0].y));
        }

        /// <summary>Looks at the box (two corners) so that it just fills the view.</summary>
        public void FocusOn3DBox(Point[] box) => DoFocusOn3DBox(box);

        public void DoFocusOn3DBox(Point[] box)
        {
            if (box == null || box.Length < 2)
                return;
            var center = new Point((box[0].x + box[1].x) / 2, (box[0].y + box[1].y) / 2, (box[0].z + box[1].z) / 2);
            float size = (box[1] - box[0]).Length();
            DoFocusAndZoom(center, size, size);
        }

        /// <summary>Moves the camera so that it looks at the point, keeping its direction and field.</summary>
        public void DoFocus(Point target)
        {
            SegmentKey.ShowCamera(out CameraKit cameraKit);
            cameraKit.ShowPosition(out Point position);
            cameraKit.ShowTarget(out Point oldTarget);
            cameraKit.SetPosition(target + (position - oldTarget)).SetTarget(target);
            SetCamera(cameraKit);
        }

        /// <summary>Looks at the point along the normal (from the side the normal points to), keeping the distance.</summary>
        public void DoFocus(Point target, Vector normal)
        {
            SegmentKey.ShowCamera(out CameraKit cameraKit);
            cameraKit.ShowPosition(out Point position);
            cameraKit.ShowTarget(out Point oldTarget);
            float distance = (position - oldTarget).Length();
            cameraKit.SetPosition(target + normal.Normalize() * distance).SetTarget(target);
            CameraDirectionMode = CameraDirection.Free;
            SetCamera(cameraKit);
        }

        public void SetCameraProjection(CameraProjection cameraProjection)
        {
            SegmentKey.ShowCamera(out CameraKit cameraKit);
            cameraKit.SetProjection(GetHPSCameraProjection(cameraProjection));
            SetCamera(cameraKit);
        }

        /// <summary>Turns the camera about its target: theta degrees about the up vector, phi about the right-hand axis.</summary>
        public void OrbitBy(float theta, float phi, bool updateView = true, bool synchronousUpdate = false)
        {
            SegmentKey.ShowCamera(out CameraKit cameraKit);
            cameraKit.Orbit(theta, phi);
            SetCamera(cameraKit, false);
            CameraDirectionMode = CameraDirection.Free;
            FinishCameraChange(updateView, synchronousUpdate);
        }

        /// <summary>Turns the camera about its line of sight by theta degrees.</summary>
        public void RollBy(float theta, bool updateView = true, bool synchronousUpdate = false)
        {
            SegmentKey.ShowCamera(out CameraKit cameraKit);
            cameraKit.Roll(theta);
            SetCamera(cameraKit, false);
            CameraDirectionMode = CameraDirection.Free;
            FinishCameraChange(updateView, synchronousUpdate);
        }

        private void FinishCameraChange(bool updateView, bool synchronousUpdate)
        {
            if (synchronousUpdate)
                SynchronousUpdate();
            else if (updateView)
                Update();
        }

        /// <summary>Looks from the direction of a standard view, keeping the model in view.</summary>
        public void SetPresetView(Models.Views.ViewItemModel viewItemModel)
        {
            CameraData camera = viewItemModel?.ViewData?.Camera;
            if (camera == null)
                return;
            SegmentKey.SetCamera(camera.ToCameraKit());
            CameraDirectionMode = viewItemModel.ViewData.CameraDirection;
            ZoomFit();
        }

        /// <summary>The standard directions <see cref="CyclePresetCameras"/> steps through, in order.</summary>
        private static readonly CameraDirection[] PresetCameraCycle =
        {
            CameraDirection.Default, CameraDirection.Front, CameraDirection.Back, CameraDirection.Left,
            CameraDirection.Right, CameraDirection.Top, CameraDirection.Bottom,
        };

        /// <summary>Looks from the next standard direction (the previous one when reversed).</summary>
        public void CyclePresetCameras(bool reverse)
        {
            int current = Array.IndexOf(PresetCameraCycle, CameraDirectionMode);
            int count = PresetCameraCycle.Length;
            int next = current < 0 ? 0 : (current + (reverse ? count - 1 : 1)) % count;
            SetPresetView(Graphics3DModel.Views3DModel.StandardViewGroupModel.GetViewItemModelByDirection(PresetCameraCycle[next]));
        }

        /// <summary>
        /// Keeps the preset cycle in step with the applied direction: <see cref="CyclePresetCameras"/>
        /// reads its place from <see cref="CameraDirectionMode"/>, so there is no separate index to move.
        /// </summary>
        public void UpdatePresetViewsIndex()
        {
        }

        public override void UpdateScaleBarAndRulers()
        {
            UpdateRulersAndScaleBar();
        }

        /// <summary>Draws the view into an image window of the view's size for export.</summary>
        public override bool GetExportImageOffScreenWindowKeys(out OffScreenWindowKey offScreenWindowKey)
        {
            offScreenWindowKey = null;
            if (PixelWidth <= 0 || PixelHeight <= 0)
                return false;
            offScreenWindowKey = Database.CreateOffScreenWindow((uint)PixelWidth, (uint)PixelHeight);
            offScreenWindowKey.IncludeSegment(SegmentKey);
            return true;
        }

        #endregion

        #region Geometry data (item states)

        /// <summary>The state of the item in this view, or null when the view keeps none for it.</summary>
        public AssemblyItemState GetAssemblyItemState(AssemblyItemModel assemblyItemModel)
        {
            return AssemblyItemStatesByAssemblyItemModel.TryGetValue(assemblyItemModel, out AssemblyItemState state) ? state : null;
        }

        /// <summary>Replaces the view's item states with the given ones.</summary>
        public void ChangeGeometryData(GeometryData geometryData)
        {
            GeometryData oldGeometryData = _geometryData;
            oldGeometryData?.HideExtendedGeometryInView(this);
            _geometryData = geometryData ?? new GeometryData();
            _geometryData.ShowExtendedGeometryInView(this);
            State = RegisterChangesUtilities.State.Changed;
        }

        /// <summary>Adds the given item states to the view's own.</summary>
        public void AddGeometryData(RegisterChangesDictionary<AssemblyItemModel, AssemblyItemState> assemblyItemStatesByAssemblyItemModel,
            bool ignoreVisibility = false)
        {
            _geometryData.AddGeometryData(assemblyItemStatesByAssemblyItemModel, ignoreVisibility);
            State = RegisterChangesUtilities.State.Changed;
        }

        /// <summary>The record of this view that is saved with the document.</summary>
        public Graphics3DViewData GetGraphics3DViewData()
        {
            SegmentKey.ShowCamera(out CameraKit cameraKit);
            return new Graphics3DViewData
            {
                Graphics3DViewDataId = Name,
                Graphics3DViewIndex = Index,
                ViewItemModelType = ViewItemModel?.Type ?? default,
                GeometryDataType = _geometryData.Type,
                CameraDirection = CameraDirectionMode,
                CameraProjection = GetStandardCameraProjection(cameraKit.ShowProjection(out Camera.Projection projection) ? projection : Camera.Projection.Perspective),
                Camera = new CameraData(cameraKit),
                Geometry = _geometryData,
                SectionData = ViewItemModel?.ViewData?.SectionData,
            };
        }

        /// <summary>
        /// Shows a view item (standard, user, CAD or analysis view) in this view: its camera (or
        /// the camera of the given saved view, as a pivot), its direction and, unless skipped, its
        /// item states.
        /// </summary>
        public void ApplyViewItemModel(Models.Views.ViewItemModel viewItemModel, bool skipGeometry = false,
            Graphics3DViewData graphics3DViewData = null, bool skipUpdate = false)
        {
            if (viewItemModel == null)
                return;

            if (!ReferenceEquals(ViewItemModel, viewItemModel))
            {
                RemoveViewItemModel();
                ViewItemModel = viewItemModel;
                viewItemModel.ConnectedViews.Add(this);
            }

            CameraData camera = graphics3DViewData?.Camera ?? viewItemModel.ViewData?.Camera;
            if (camera != null)
            {
                SegmentKey.SetCamera(camera.ToCameraKit());
                UpdateCameraKit();
            }
            if (viewItemModel.ViewData != null)
                CameraDirectionMode = viewItemModel.ViewData.CameraDirection;

            // A user view keeps its item states in its own data; the other kinds of view in GeometryData.
            GeometryData geometryData = (viewItemModel as UserViewItemModel)?.ViewData?.Geometry ?? viewItemModel.GeometryData;
            if (!skipGeometry && geometryData != null)
                ChangeGeometryData(geometryData.Clone());

            UpdateScaleBarAndRulers();
            if (!skipUpdate)
                Update();
        }

        /// <summary>Stops showing the view item this view shows.</summary>
        public void RemoveViewItemModel()
        {
            ViewItemModel?.ConnectedViews.Remove(this);
            ViewItemModel = null;
        }

        /// <summary>Saves what this view shows as a new user view, and shows that one when asked.</summary>
        public UserViewItemModel GenerateUserViewItemModel(string name, bool isStartup, bool isApplyModel)
        {
            UserViewItemModel userViewItemModel = Models.Views.ViewItemModel.CreateUserViewItemModel(
                Graphics3DModel.Views3DModel.UserViewGroupModel, name, Graphics3DModel, HPSView, CameraDirectionMode,
                _geometryData.Clone(), isStartup);
            if (isApplyModel)
                ApplyViewItemModel(userViewItemModel, skipGeometry: true);
            return userViewItemModel;
        }

        /// <summary>Drops the view's item states of the given kinds.</summary>
        public void ResetGeometryDataToDefault(AssemblyItemState.AssemblyItemStateType assemblyItemStateTypes)
        {
            ChangeGeometryData(_geometryData.Clone(GeometryData.DefaultAssemblyItemStateTypes & ~assemblyItemStateTypes));
        }

        /// <summary>Remembers which items are visible in this view, for <see cref="RestoreAssemblyItemsVisibility"/>.</summary>
        public void SaveAssemblyItemsVisibility()
        {
            _savedVisibility = AssemblyItemStatesByAssemblyItemModel.ToDictionary(pair => pair.Key, pair => pair.Value.IsInvisible);
        }

        /// <summary>
        /// Gives the items the visibility they had at <see cref="SaveAssemblyItemsVisibility"/>; with
        /// <paramref name="createView"/> each is drawn so at once.
        /// </summary>
        public void RestoreAssemblyItemsVisibility(bool createView = false)
        {
            if (_savedVisibility == null)
                return;
            foreach (KeyValuePair<AssemblyItemModel, bool> pair in _savedVisibility)
            {
                AssemblyItemState state = GetAssemblyItemState(pair.Key);
                if (state != null)
                    state.IsInvisible = pair.Value;
                if (createView)
                    ApplyAssemblyItemStateStyle(pair.Key);
            }
            _savedVisibility = null;
        }

        public void CommitChanges()
        {
            _geometryData.CommitChanges();
            State = RegisterChangesUtilities.State.Unchanged;
        }

        public void RevertChanges()
        {
            _geometryData.RevertChanges();
            State = RegisterChangesUtilities.State.Unchanged;
        }

        #endregion

        #region Markups and look

        /// <summary>
        /// Links the markup to this view's user view and leaves the drawing to the caller; false when
        /// the view has no user view (the caller then draws it in every view showing all markups).
        /// </summary>
        public bool AddMarkup(MarkupModel markupModel)
        {
            if (UserViewItemModel == null)
                return false;
            markupModel.AddUserView(UserViewItemModel, applyState: false);
            return true;
        }

        /// <summary>Draws the markup in this view when the view shows all markups or its user view holds it.</summary>
        public void IncludeMarkupToView(MarkupModel markupModel)
        {
            if (UserViewItemModel == null || markupModel.UserViews.Contains(UserViewItemModel))
                markupModel.IncludeToView(this);
        }

        /// <summary>Draws again the markups of the document in this view.</summary>
        public void UpdateMarkups()
        {
            foreach (MarkupGroupModel group in Graphics3DModel.MarkupsModel.GroupModels)
            {
                foreach (MarkupModel markupModel in group.MarkupModels)
                {
                    markupModel.RemoveFromView(this);
                    IncludeMarkupToView(markupModel);
                }
            }
        }

        public void UpdateGridLineColor(Color color)
        {
            if (GridModel == null)
                return;
            GridModel.LineColor = new RGBAColor(color.ScR, color.ScG, color.ScB, color.ScA);
            GridModel.UpdateProperties();
        }

        public void UpdateBackgroundColor()
        {
            Color color = Graphics3DModel.WindowBackgroundColor;
            SegmentKey.GetMaterialMappingControl().SetWindowColor(new RGBAColor(color.ScR, color.ScG, color.ScB, color.ScA));
        }

        /// <summary>Draws the background as a gradient from the background colour when the model has gradients on, else plain.</summary>
        public void ToggleGradient()
        {
            if (Graphics3DModel.GradientEnabled)
            {
                SegmentKey.GetSubwindowControl().SetBackground(Subwindow.Background.GradientBottomToTop);
                SegmentKey.GetMaterialMappingControl().SetWindowContrastColor(
                    Utilities.ColorUtilities.ComputeGradientContrastColor(Graphics3DModel.WindowBackgroundColor));
            }
            else
            {
                SegmentKey.GetSubwindowControl().SetBackground(Subwindow.Background.SolidColor);
            }
        }

        /// <summary>Shows or hides the section's cutting planes in this view.</summary>
        public void SetSectionEnabled(bool sectionEnabled)
        {
            SectionSegmentKey.GetVisibilityControl().SetCuttingSections(sectionEnabled);
        }

        /// <summary>Shows or hides the edges where the section cuts the model, in this view.</summary>
        public void SetShowProfileEdges(bool showProfileEdges)
        {
            SectionSegmentKey.GetVisibilityControl().SetCutEdges(showProfileEdges);
        }

        /// <summary>True while the mouse wheel moves the section (not the camera) in this view.</summary>
        public bool GetSectionCutZoomActiveToggle() => _sectionCutZoomActive;

        public void SetSectionCutZoomActiveToggle(bool active) => _sectionCutZoomActive = active;

        /// <summary>The link by which this view includes the document's model.</summary>
        public IncludeKey GraphicsModelIncludeKey => HPSView.GetAttachedModelIncludeLink();

        /// <summary>The segment that holds the document's geometry.</summary>
        public SegmentKey GraphicsModelContainerSegmentKey => Graphics3DModel.ModelSegmentKey;

        /// <summary>Removes the lines gathered from the last section cut.</summary>
        public void FlushCutGeometry()
        {
            SectionCutGeometrySegmentKey.Flush();
        }

        /// <summary>Clears the view's selection.</summary>
        public void Deselect()
        {
            WindowKey?.GetHighlightControl().UnhighlightEverything();
        }

        public void UpdateLanguage()
        {
            CalibrationDisplayModel?.UpdateProperties();
        }

        public override void UpdateGrid()
        {
            GridModel?.UpdateGrid();
        }

        #endregion

        #region Camera and zoom

        /// <summary>The direction the camera looks from (as set by the last preset or view item).</summary>
        public CameraDirection CurrentCameraViewDirection => CameraDirectionMode;

        /// <summary>Where the context menu of this view was closed, in world coordinates.</summary>
        public Point WorldPointOnContextMenuClose { get; set; }

        /// <summary>Adds mouse wheel steps to the zoom the view has gathered (zooming in counts up).</summary>
        public void UpdateCurrentZoom(double wheelDelta)
        {
            _currentZoom += wheelDelta;
        }

        public double GetCurrentZoom() => _currentZoom;

        /// <summary>Turns the camera to the item's bounds; an item without bounds leaves the camera as it is.</summary>
        public void FocusOnAssemblyItem(AssemblyItemModel assemblyItemModel)
        {
            Point[] bounds = null;
            if (assemblyItemModel != null && assemblyItemModel.GetBounds(ref bounds, this) && bounds != null)
                FocusOn3DBox(bounds);
        }

        /// <summary>Raised before the view redraws; a handler that sets Handled draws the view itself (or not at all).</summary>
        public event EventHandler<System.ComponentModel.HandledEventArgs> UpdateGraphicsView;

        public override void Update()
        {
            var eventArgs = new System.ComponentModel.HandledEventArgs();
            UpdateGraphicsView?.Invoke(this, eventArgs);
            if (!eventArgs.Handled)
                base.Update();
        }

        /// <summary>Shows or hides the model's section cut (planes and cut geometry) in this view.</summary>
        public void ToggleSectionCut(bool show)
        {
            Graphics3DModel.SectionCutModel?.ToggleSectionCutInView(this, show, false);
        }

        /// <summary>Makes the view a cross-section view (the camera looks along the section, as in 2D).</summary>
        public void SetCrossSectionView()
        {
            CameraDirectionMode = CameraDirection.CrossSection;
        }

        /// <summary>Draws the view now (after it was set up without a zoom fit).</summary>
        public void Show()
        {
            Update();
        }

        #endregion

        #region User views

        /// <summary>Stores this view's camera in the user view.</summary>
        public void UpdateViewItemCamera(UserViewItemModel userViewItemModel)
        {
            userViewItemModel?.UpdateCamera(HPSView);
        }

        /// <summary>Stores this view's item states in the user view.</summary>
        public void UpdateViewItemGeometry(UserViewItemModel userViewItemModel)
        {
            userViewItemModel?.UpdateGeometry(_geometryData);
        }

        /// <summary>Stores the model's current section cut in the user view.</summary>
        public void UpdateViewItemSection(UserViewItemModel userViewItemModel)
        {
            if (userViewItemModel != null && Graphics3DModel.SectionCutModel != null)
                userViewItemModel.UpdateSection(Graphics3DModel.SectionCutModel.GetSectionCutData());
        }

        #endregion

        #region Item states

        public void SetHideSurfacesAndSolidsForAssemblyItem(AssemblyItemModel assemblyItemModel, bool hide) =>
            ChangeAssemblyItemState(assemblyItemModel, state => state.HideSurfacesAndSolids = hide);

        public void SetHideCurvesAndPolywiresForAssemblyItem(AssemblyItemModel assemblyItemModel, bool hide) =>
            ChangeAssemblyItemState(assemblyItemModel, state => state.HideCurvesAndPolywires = hide);

        private SelectedViewBorderModel _selectedViewBorderModel;

        /// <summary>Marks this view as the selected one: its border shows and the other views' borders hide.</summary>
        public void Select()
        {
            foreach (Graphics3DView graphics3DView in Graphics3DModel.Graphics3DViews.Where(view => view != null))
                (graphics3DView._selectedViewBorderModel ??= new SelectedViewBorderModel(graphics3DView.Overlay)).SetVisibility(graphics3DView == this);
        }

        /// <summary>Whether the section shows the item's cut material in this view.</summary>
        public void SetSectionCutMaterialForAssemblyItem(AssemblyItemModel assemblyItemModel, bool sectionCutMaterial) =>
            ChangeAssemblyItemState(assemblyItemModel, state => state.SectionCutMaterial = sectionCutMaterial);

        public void SetHidePointsForAssemblyItem(AssemblyItemModel assemblyItemModel, bool hide) =>
            ChangeAssemblyItemState(assemblyItemModel, state => state.HidePoints = hide);

        public void SetSectionProfileColorForAssemblyItem(AssemblyItemModel assemblyItemModel, Color? color) =>
            ChangeAssemblyItemState(assemblyItemModel, state => state.SectionProfileColor = color);

        /// <summary>
        /// A preview transform is only drawn (on the temporary layer) and is not kept in the
        /// view's states; otherwise the transform becomes the item's state in this view.
        /// </summary>
        public void SetTransformForAssemblyItem(AssemblyItemModel assemblyItemModel, MatrixKit transformMatrix, bool isPreviewTransform = false)
        {
            if (!isPreviewTransform)
            {
                ChangeAssemblyItemState(assemblyItemModel, state => state.TransformMatrix = transformMatrix);
                return;
            }

            if (Graphics3DModel.GetOrCreateSegmentStateModel(assemblyItemModel, out SegmentStateModel segmentStateModel))
                segmentStateModel.GetOrCreateSegmentStateStyle(Index).SetTransform(transformMatrix, SegmentStateStyle.Layer.Temporary);
        }

        public void FlushPreviewTransformForAssemblyItem(AssemblyItemModel assemblyItemModel)
        {
            if (Graphics3DModel.GetOrCreateSegmentStateModel(assemblyItemModel, out SegmentStateModel segmentStateModel) &&
                segmentStateModel.TryGetSegmentStateStyle(Index, out SegmentStateStyle style))
                style.UnsetTransform(layer: SegmentStateStyle.Layer.Temporary);
        }

        public void FlushTemporaryStyleForAssemblyItem(AssemblyItemModel assemblyItemModel)
        {
            if (Graphics3DModel.GetOrCreateSegmentStateModel(assemblyItemModel, out SegmentStateModel segmentStateModel) &&
                segmentStateModel.TryGetSegmentStateStyle(Index, out SegmentStateStyle style))
                style.FlushTemporaryLayer();
        }

        /// <summary>Draws the item as its state in this view says (default look when it has none).</summary>
        public void ApplyAssemblyItemStateStyle(AssemblyItemModel assemblyItemModel)
        {
            if (Graphics3DModel.GetOrCreateSegmentStateModel(assemblyItemModel, out SegmentStateModel segmentStateModel))
                segmentStateModel.GetOrCreateSegmentStateStyle(Index)
                    .ApplyAssemblyItemState(GetAssemblyItemState(assemblyItemModel) ?? new AssemblyItemState());
        }

        /// <summary>Changes the item's state in this view; a state back at its default is not kept.</summary>
        private void ChangeAssemblyItemState(AssemblyItemModel assemblyItemModel, Action<AssemblyItemState> change)
        {
            AssemblyItemState state = GetAssemblyItemState(assemblyItemModel) ?? new AssemblyItemState();
            change(state);
            if (state.EqualsToDefault())
            {
                if (AssemblyItemStatesByAssemblyItemModel.ContainsKey(assemblyItemModel))
                    AssemblyItemStatesByAssemblyItemModel.Remove(assemblyItemModel);
            }
            else
            {
                AssemblyItemStatesByAssemblyItemModel[assemblyItemModel] = state;
            }
        }

        #endregion
            #region Labels, widgets, PMI and section

        /// <summary>Where the view's type label sits: its offset in pixels from the view's lower left corner.</summary>
        public static readonly Point DefaultViewLabelPosition = new Point(10, 20, 0);

        private TextKey _viewTypeLabelKey;

        /// <summary>True while the view shows the name of what it shows in its lower left corner.</summary>
        public bool IsViewTypeLabelVisible => _viewTypeLabelKey != null;

        /// <summary>True while the packing data of the document is shown exploded in this view.</summary>
        public bool IsExplosionExpanded { get; set; }

        /// <summary>How large the document's inactive coordinate systems are drawn in this view (the active one at 1).</summary>
        public float CoordinateSystemScale { get; set; } = 0.5f;

        /// <summary>Whether the document's coordinate systems are shown in this view.</summary>
        public bool CoordinateSystemsDisplayed { get; private set; }

        /// <summary>The projection of the view's camera.</summary>
        public CameraProjection CameraProjectionMode => IsOrthographicView ? CameraProjection.Orthographic : CameraProjection.Perspective;

        /// <summary>The link by which the document's model includes its geometry container (the model's own segment).</summary>
        public IncludeKey GraphicsModelContainerIncludeKey =>
            GraphicsModel.GetIncludeKey(GraphicsModelContainerSegmentKey, HPSView.GetSegmentKey()) ?? GraphicsModelIncludeKey;

        /// <summary>
        /// Writes the name of what the view shows (its view item, else its camera direction) in its lower
        /// left corner; a view with nothing to name shows no label.
        /// </summary>
        public void UpdateViewTypeLabel()
        {
            _viewTypeLabelKey?.Delete();
            _viewTypeLabelKey = null;
            string label = ViewItemModel?.DisplayName;
            if (string.IsNullOrEmpty(label) && CameraDirectionMode != CameraDirection.Default && CameraDirectionMode != CameraDirection.None
                && CameraDirectionMode != CameraDirection.Free && CameraDirectionMode != CameraDirection.Custom)
                label = CameraDirectionMode.ToString();
            if (string.IsNullOrEmpty(label) || PixelWidth <= 0 || PixelHeight <= 0)
                return;
            var position = new Point(-1 + 2 * DefaultViewLabelPosition.x / PixelWidth, -1 + 2 * DefaultViewLabelPosition.y / PixelHeight, 0);
            _viewTypeLabelKey = WindowSpaceOverlay.OverlaySegmentKey.InsertText(position, label);
        }

        /// <summary>The corner square (window space) in which the navigation cube or axis triad sits, moved inside the print region.</summary>
        public Rectangle GetNavigationCubeOrAxisTriadPosition(WidgetLocation location)
        {
            const float size = 0.4f;
            ComputePrintRegionOffsets(out float offsetX, out float offsetY);
            string name = location.ToString();
            bool left = name.EndsWith("Left");
            bool bottom = name.StartsWith("Bottom") || name.StartsWith("Lower");
            float l = left ? -1 + offsetX : 1 - offsetX - size;
            float b = bottom ? -1 + offsetY : 1 - offsetY - size;
            return new Rectangle(l, l + size, b, b + size);
        }

        /// <summary>Moves a widget's rectangle (window space) at the named corner inside the print region.</summary>
        public void GetPrintRegionPositionRectangle(string location, ref Rectangle rectangle)
        {
            ComputePrintRegionOffsets(out float offsetX, out float offsetY);
            float dx = location.EndsWith("Left") ? offsetX : -offsetX;
            float dy = location.StartsWith("Bottom") || location.StartsWith("Lower") ? offsetY : -offsetY;
            rectangle = new Rectangle(rectangle.left + dx, rectangle.right + dx, rectangle.bottom + dy, rectangle.top + dy);
        }

        /// <summary>Shows or hides the document's coordinate systems in this view.</summary>
        public void SetCoordinateSystemsDisplayed(bool coordinateSystemsDisplayed)
        {
            CoordinateSystemsDisplayed = coordinateSystemsDisplayed;
            MarkupsSegmentKey.GetVisibilityControl().SetMarkers(coordinateSystemsDisplayed);
            Update();
        }

        /// <summary>A camera that looks at the annotation's item, along the current direction, framing its bounds.</summary>
        public CameraKit GetCameraToPMI(Models.Annotations.AnnotationItemModel annotationItemModel)
        {
            SegmentKey.ShowCamera(out CameraKit cameraKit);
            Point[] bounds = { new Point(float.MaxValue, float.MaxValue, float.MaxValue), new Point(float.MinValue, float.MinValue, float.MinValue) };
            if (annotationItemModel?.AssemblyItemModel == null || !annotationItemModel.AssemblyItemModel.GetBounds(ref bounds, this))
                return cameraKit;
            cameraKit.ShowPosition(out Point position);
            cameraKit.ShowTarget(out Point oldTarget);
            var center = new Point((bounds[0].x + bounds[1].x) / 2, (bounds[0].y + bounds[1].y) / 2, (bounds[0].z + bounds[1].z) / 2);
            float size = Math.Max((bounds[1] - bounds[0]).Length(), 1e-6f);
            Vector direction = (position - oldTarget).Normalize();
            return cameraKit.SetTarget(center).SetPosition(center + direction * (size * OptimalCameraRatio)).SetField(size, size);
        }

        /// <summary>Looks at the PMI plane (origin and normal) from the side its normal points to, framing the annotations' bounds.</summary>
        public void FocusCameraToPMIPlane(LinearAlgebra.Primitives.Point3D origin, LinearAlgebra.Primitives.Vector3D normal, KeyPath keyPath,
            Point[] annotationsBoundingBox)
        {
            Point target = annotationsBoundingBox != null && annotationsBoundingBox.Length >= 2
                ? new Point((annotationsBoundingBox[0].x + annotationsBoundingBox[1].x) / 2, (annotationsBoundingBox[0].y + annotationsBoundingBox[1].y) / 2,
                    (annotationsBoundingBox[0].z + annotationsBoundingBox[1].z) / 2)
                : origin.ToHpsPoint();
            if ((annotationsBoundingBox == null || annotationsBoundingBox.Length < 2) && keyPath != null)
                keyPath.ConvertCoordinate(Coordinate.Space.Object, target, Coordinate.Space.World, out target);
            DoFocus(target, normal.ToHpsVector());
            if (annotationsBoundingBox != null && annotationsBoundingBox.Length >= 2)
                DoFocusOn3DBox(annotationsBoundingBox);
        }

        /// <summary>Gathers the lines where the section cuts the model into the view's cut geometry segment.</summary>
        public void GatherCutGeometry()
        {
            FlushCutGeometry();
            if (KeyPath != null)
                KeyPath.GatherCutGeometry(SectionCutGeometrySegmentKey, new CutGeometryGatheringOptionsKit());
        }

        /// <summary>Draws the view's section again after the model changed: its cut lines are gathered anew.</summary>
        public void RefreshSectionIncludeKey()
        {
            SetSectionEnabled(true);
            GatherCutGeometry();
        }

        /// <summary>Adds the item states the newly loaded subassembly was captured with to this view.</summary>
        public void AddCaptureConditions(CADSubAssemblyRootItemModel subassemblyRootItemModel)
        {
            if (subassemblyRootItemModel?.StartupGeometryData != null)
                AddGeometryData(subassemblyRootItemModel.StartupGeometryData.AssemblyItemStatesByAssemblyItemModel);
        }

        /// <summary>Takes this view's saved record (camera, direction, item states) from the document's saved views.</summary>
        public void ApplyData(Graphics3DViewsData graphics3DViewsData)
        {
            Graphics3DViewData data = graphics3DViewsData?.Graphics3DViews?.FirstOrDefault(d => d.Graphics3DViewIndex == Index);
            if (data == null)
                return;
            if (data.Camera != null)
            {
                SegmentKey.SetCamera(data.Camera.ToCameraKit());
                UpdateCameraKit();
            }
            CameraDirectionMode = data.CameraDirection;
            if (data.Geometry != null)
                ChangeGeometryData(data.Geometry.Clone());
        }

        #endregion
    }
}
