using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Subjects;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using SpinFire.Common.Utilities;
using SpinFire.Graphics.Collections.Generic;
using SpinFire.Controls.TreeListView;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Assembly.Serialization;
using SpinFire.Graphics.Models.Import;
using SpinFire.Graphics.Models.Views.AssemblyItemStates;
using SpinFire.IO.Options.Visualization;
using MaterialViewModel = SpinFire.Common.ViewModels.MaterialViewModel;

namespace SpinFire.Graphics
{
    public partial class Graphics3DModel
    {
        /// <summary>
        /// An empty 3D document: its scene without CAD models, its (not yet created) views and the
        /// collections and signals its parts fill in.
        /// </summary>
        public Graphics3DModel()
        {
            _assemblyItemStateSegments = new Dictionary<AssemblyItemModel, SegmentStateModel>();
            var applyInitialViewportsSettings = new BehaviorSubject<bool>(false);
            _applyInitialViewportsSettingsTransactionObserver = applyInitialViewportsSettings;
            ApplyInitialViewportsSettingsTransaction = applyInitialViewportsSettings;
            _onDisposeSubject = new Subject<Unit>();
            _assemblyItemMovementSubject = new Subject<AssemblyItemMoved>();
            _materialsByAssemblyItem = new Dictionary<AssemblyItemModel, MaterialViewModel>();
            _defaultRenderMode = RenderMode.SmoothShaded;

            _runningTasks = new List<Task>();
            _cancellationTokenSources = new List<CancellationTokenSource>();
            _pendingAssemblyItems = new List<AssemblyItemModel>();
            _keyNamesBySegment = new Dictionary<HPS.SegmentKey, Dictionary<HPS.Key, string>>();
            _solidItemModelsById = new Dictionary<Guid, SolidItemModel>();
            _openShellItemModelsById = new Dictionary<Guid, OpenShellItemModel>();
            _setItemModelsById = new Dictionary<Guid, SetItemModel>();
            _hiddenKeys = new ConcurrentHashSet<HPS.Key>();
            _loadedSubassemblies = new List<SubassemblyItemModel>();
            _assemblyItemChildrenEventBuffer = new EventBuffer<ChildEventArgs<AssemblyItemModel>>();
            _cachedModelCompareModels = new Dictionary<string, Models.Analysis.ModelCompareModel>();
            _cachedDraftAngleAnalysisGraphicsModels = new Dictionary<string, Models.Analysis.DraftAngleAnalysisGraphicsModel>();
            _cachedWallThicknessAnalysisGraphicsModels = new Dictionary<string, Models.Analysis.WallThicknessAnalysisGraphicsModel>();
            _cachedCurvatureAnalysisGraphicsModels = new Dictionary<string, Models.Analysis.CurvatureAnalysisGraphicsModel>();
            _packing3DByPackingResultHashId = new Dictionary<string, Models.Packing3D.PackingPartSelectionBoxModel.PackingAreaList[]>();
            _externalMetadataAssemblyData = new Dictionary<string, ExternalMetadataAssemblyData>();
            _segmentStyleKey = HPS.Database.CreateRootSegment();
            FeatureTreeGroupModel = new Models.Features.FeatureTreeGroupModel();

            CADModelItemModels = new List<CADModelItemModel>();
            Graphics3DViews = new Graphics3DView[MaxNumberOfGraphicsViews];
            IncludeKeys = new HPS.IncludeKey[MaxNumberOfGraphicsViews];
            ViewConditionalExpressions = new HPS.ConditionalExpression[MaxNumberOfGraphicsViews];
            Scene = new SceneItemModel(this);
            SectionProfileModels = new List<Models.Sectioning.SectionProfileModel>();
        }

        /// <summary>
        /// A 3D document for the given import: it keeps the import model and the visualization
        /// options, takes the user's display settings and listens to the application's events.
        /// </summary>
        public Graphics3DModel(IEventAggregator events, string itemName, ImportModel importModel, Visualization3DOptions visualization3DOptions,
            Dictionary<string, ExternalMetadataAssemblyData> externalMetadataAssemblyDataByID, bool createViewRepresentation, bool isPellenixLegacyFile)
            : this()
        {
            _eventAggregator = events;
            Events = events;
            DocumentName = itemName;
            _importModel = importModel;
            _visualization3DOptions = visualization3DOptions;
            _defaultVisualizationOptions = visualization3DOptions;
            _defaultRenderMode = visualization3DOptions?.RenderMode ?? RenderMode.SmoothShaded;
            _externalMetadataAssemblyData = externalMetadataAssemblyDataByID ?? _externalMetadataAssemblyData;
            CreateViewRepresentation = createViewRepresentation;
            IsPellenixLegacyFile = isPellenixLegacyFile;

            InitializeDataFromLocalSettings();
            Views3DModel = new Models.Views.Views3DModel();
            AnnotationSceneItemModel = new Models.Annotations.SceneItemModel();
            SectionCutModel = new Models.Sectioning.SectionCutModel(this);
            _graphicsLayoutsModel = new Layouts.GraphicsLayoutsModel(this, _layoutType);
            CrossCursorSegmentKey = RotationCursorSegmentKey.Subsegment("cross");
            DiagonalCursorSegmentKey = RotationCursorSegmentKey.Subsegment("diagonal");
            events?.Subscribe(this);
        }

        /// <summary>The 3D display options the document was opened with (its defaults).</summary>
        private readonly Visualization3DOptions _defaultVisualizationOptions;

        /// <summary>Whether the importer makes a view of each representation of the model.</summary>
        public bool CreateViewRepresentation { get; private set; }
    }
}

namespace SpinFire.Graphics
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Media.Imaging;
    using Caliburn.Micro;
    using SpinFire.Common.EventArguments;
    using SpinFire.Common.Utilities;
    using SpinFire.Graphics.Messages;
    using SpinFire.Graphics.Models.Assembly;
    using SpinFire.Graphics.Models.Markups;
    using SpinFire.Graphics.Models.Packing3D;
    using SpinFire.Graphics.Models.Views.AssemblyItemStates;
    using ComponentType = HPS.Component.ComponentType;

    public partial class Graphics3DModel
    {
        #region Default item names

        // The names an item gets when its component has none (numbered by the item's kind).
        private static string DefaultProductOccurrenceName => AssemblyItemTypeName ?? "Assembly";
        private static string DefaultNullProductOccurrenceName => PartItemType ?? "Part";
        private static string DefaultSolidName => BRepItemType ?? "Solid";
        private static string DefaultOpenShellName => OpenShellItemType ?? "OpenShell";
        private static string DefaultSetName => SetItemType ?? "Set";
        private static string DefaultSurfaceName => SurfaceItemType ?? "Surface";
        private static string DefaultPointsetName => PointsetItemType ?? "Pointset";
        private static string DefaultPolylineName => PolylineItemType ?? "Polyline";
        private static string DefaultPolywireName => PolywireItemType ?? "Polywire";
        private static string DefaultPlaneName => PlaneItemType ?? "Plane";

        #endregion

        #region Properties

        /// <summary>Whether colours are drawn as the model gives them (rather than in black and white).</summary>
        public bool TrueColorMode { get; set; }

        /// <summary>The planes read from the model, whose size is set once the model's bounds are known.</summary>
        private readonly List<PlaneAssemblyItemModel> _planesToAdjust = new List<PlaneAssemblyItemModel>();

        /// <summary>Whether the import asked that no thumbnail be made of the document.</summary>
        public bool PreventThumbnailCreation { get; set; }

        /// <summary>The unloaded subassembly into which the current import loads its model.</summary>
        public AssemblyBranchItemModel SubassemblyTargetModel { get; set; }

        /// <summary>The orientations the packing found for each part (by part key), with their hulls.</summary>
        internal Dictionary<string, PackingPartSelectionBoxModel.DataStruct[]> UniqueOrientationsEachPart { get; } =
            new Dictionary<string, PackingPartSelectionBoxModel.DataStruct[]>();

        /// <summary>Raised when the document's state (changed or not) changes.</summary>
        public event EventHandler<StateChangedEventArgs> StateChanged;

        #endregion

        #region Methods

        /// <summary>Points the path at the file of the same name in the folder the model was read from; gives that name.</summary>
        private void GetFileNameFrom(ref string filePath, out string fileName)
        {
            fileName = ZetaLongPaths.ZlpPathHelper.GetFileNameFromFilePath(filePath);
            if (_modelFolder != null)
                filePath = ZetaLongPaths.ZlpPathHelper.Combine(_modelFolder, fileName);
        }

        /// <summary>True while a file is being imported into the document (its import configurations are set).</summary>
        private bool IsImporting() => ImportConfigurationsModel != null;

        /// <summary>Remembers the point the camera turns about (null: none, the camera target is used).</summary>
        public void UpdateCameraTarget(HPS.Point? cameraTarget)
        {
            _hasLastPickPoint = cameraTarget.HasValue;
            _lastPickPoint = cameraTarget ?? default;
        }

        /// <summary>The document's picture at thumbnail size; of a subassembly, framed on its bounds.</summary>
        public BitmapImage GetScreenshotWithoutLayout(SubassemblyItemModel subassemblyItemModel)
        {
            HPS.Point[] bounds = { new HPS.Point(float.MaxValue, float.MaxValue, float.MaxValue), new HPS.Point(float.MinValue, float.MinValue, float.MinValue) };
            if (subassemblyItemModel == null || SelectedGraphics3DView == null || !subassemblyItemModel.GetBounds(ref bounds, SelectedGraphics3DView))
                return GetScreenshotWithoutLayout();
            SelectedGraphics3DView.SegmentKey.ShowCamera(out HPS.CameraKit cameraKit);
            cameraKit.ShowPosition(out HPS.Point position);
            cameraKit.ShowTarget(out HPS.Point target);
            var center = new HPS.Point((bounds[0].x + bounds[1].x) / 2, (bounds[0].y + bounds[1].y) / 2, (bounds[0].z + bounds[1].z) / 2);
            float size = Math.Max((bounds[1] - bounds[0]).Length(), 1e-6f);
            cameraKit.SetTarget(center).SetPosition(center + (position - target).Normalize() * (size * 2.5f)).SetField(size, size);
            using (System.Drawing.Bitmap bitmap = GetOffScreenWindowScreenshot(ThumbnailSize, ThumbnailSize, cameraKit))
                return bitmap.ToBitmapImage();
        }

        /// <summary>
        /// Finds the item the saved data holds for the component under the branch (of the given kind),
        /// so that an update fills it in rather than making another.
        /// </summary>
        private static bool GetItemFromData<T>(HPS.Component component, AssemblyBranchItemModel parentAssemblyBranchItemModel, out T assemblyItemModel)
            where T : AssemblyItemModel
        {
            assemblyItemModel = parentAssemblyBranchItemModel.Children.OfType<T>()
                .FirstOrDefault(child => child.Component != null && child.Component.Equals(component));
            return assemblyItemModel != null;
        }

        /// <summary>Finds the item the saved data holds under the branch with the given id (its place among its kind).</summary>
        private static bool GetItemFromData<T>(HPS.Component component, AssemblyBranchItemModel parentAssemblyBranchItemModel, out T assemblyItemModel, string id)
            where T : AssemblyItemModel
        {
            if (id == null)
                return GetItemFromData(component, parentAssemblyBranchItemModel, out assemblyItemModel);
            assemblyItemModel = parentAssemblyBranchItemModel.Children.OfType<T>().FirstOrDefault(child => child.Id == id);
            return assemblyItemModel != null;
        }

        /// <summary>Finds the item the saved data holds for a shell without a component (by its id) under the branch.</summary>
        private static bool GetItemFromData<T>(HPS.Key key, AssemblyBranchItemModel parentAssemblyBranchItemModel, out T assemblyItemModel, string id)
            where T : AssemblyItemModel
        {
            return GetItemFromData((HPS.Component)null, parentAssemblyBranchItemModel, out assemblyItemModel, id);
        }

        /// <summary>
        /// Builds the assembly tree of a CAD model (or of a component in it) under the given branch
        /// (the CAD model's own item when none is given).
        /// </summary>
        private void AttachCADModel(CADModelItemModel cadModelItemModel, CADSubAssemblyRootItemModel cadSubAssemblyRootItemModel, HPS.Component component,
            AssemblyBranchItemModel parentAssemblyBranchItemModel, string name, bool updateData, bool updateExcessFromData)
        {
            ProcessComponentText(cadModelItemModel, cadSubAssemblyRootItemModel, component, parentAssemblyBranchItemModel ?? cadModelItemModel,
                name, updateData, updateExcessFromData);
        }

        /// <summary>
        /// Adds an item under the given one for each subcomponent of the component, of the kind its
        /// type says: product occurrences, parts, solids and open shells, faces, sets, wires, point
        /// sets, polylines, planes and PMI. Components of other types (topology, groupings) pass their
        /// subcomponents on to the same item; views and coordinate systems are read elsewhere.
        /// </summary>
        private void ProcessComponentText(CADModelItemModel cadModelItemModel, CADSubAssemblyRootItemModel cadSubAssemblyRootItemModel,
            HPS.Component component, AssemblyItemModel assemblyItemModel, string name, bool updateData, bool updateExcessFromData)
        {
            if (component == null || !(assemblyItemModel is AssemblyBranchItemModel parent))
                return;

            // A CAD model reads its top components through its Exchange model file.
            HPS.Component[] subcomponents = component is HPS.Exchange.CADModel cadModel ? cadModel.GetSubcomponents() : component.GetSubcomponents();
            HPS.Component[] allSurfaces = component.GetAllSubcomponents(ComponentType.ExchangeTopoFace);
            int productOccurrenceCount = 0, nullProductOccurrenceCount = 0, solidCount = 0, openShellCount = 0, surfaceCount = 0, surfaceIndex = 0,
                setCount = 0, polywireCount = 0, polywireIndex = 0, pointsetCount = 0, pointsetIndex = 0, polylineCount = 0, polylineIndex = 0, planeCount = 0;
            foreach (HPS.Component subcomponent in subcomponents)
            {
                ComponentType type = subcomponent.GetComponentType();
                switch (type)
                {
                    case ComponentType.ExchangeProductOccurrence:
                        AddProductOccurrenceItem(cadModelItemModel, cadSubAssemblyRootItemModel, subcomponent, parent, name, updateData, updateExcessFromData,
                            ref productOccurrenceCount, ref nullProductOccurrenceCount);
                        break;
                    case ComponentType.ExchangePartDefinition:
                        AddPartItem(cadModelItemModel, cadSubAssemblyRootItemModel, subcomponent, parent, name, updateData, updateExcessFromData);
                        break;
                    case ComponentType.ExchangeRIBRepModel:
                    case ComponentType.ExchangeRIPolyBRepModel:
                        BRepModelItemModel(cadModelItemModel, cadSubAssemblyRootItemModel, parent, allSurfaces, subcomponent, type, name, updateData,
                            updateExcessFromData, subcomponents.Length, ref solidCount, ref openShellCount, ref surfaceCount, ref surfaceIndex);
                        break;
                    case ComponentType.ExchangeTopoFace:
                        AddBRepSurfaceItem(cadModelItemModel, cadSubAssemblyRootItemModel, subcomponent, parent, updateData, updateExcessFromData,
                            subcomponents.Length, ref surfaceCount, ref surfaceIndex);
                        break;
                    case ComponentType.ExchangeRISet:
                        SetItemModel(cadModelItemModel, cadSubAssemblyRootItemModel, subcomponent, parent, name, updateData, updateExcessFromData,
                            ref setCount, ref nullProductOccurrenceCount);
                        break;
                    case ComponentType.ExchangeRIPolyWire:
                        AddPolyWireItem(cadModelItemModel, subcomponent, parent, updateData, ref polywireCount, ref polywireIndex);
                        break;
                    case ComponentType.ExchangeRIPointSet:
                        AddPointsetItem(cadModelItemModel, subcomponent, parent, updateData, ref pointsetCount, ref pointsetIndex);
                        break;
                    case ComponentType.ExchangeRICurve:
                        AddPolylineItem(cadModelItemModel, subcomponent, parent, updateData, ref polylineCount, ref polylineIndex);
                        break;
                    case ComponentType.ExchangeRIPlane:
                        AddPlaneItem(cadModelItemModel, subcomponent, parent, updateData, ref planeCount);
                        break;
                    case ComponentType.ExchangePMI:
                    case ComponentType.ExchangePMIText:
                    case ComponentType.ExchangePMIRichText:
                    case ComponentType.ExchangePMIRoughness:
                    case ComponentType.ExchangePMIGDT:
                    case ComponentType.ExchangePMIDatum:
                    case ComponentType.ExchangePMILineWelding:
                    case ComponentType.ExchangePMISpotWelding:
                    case ComponentType.ExchangePMIDimension:
                    case ComponentType.ExchangePMIBalloon:
                    case ComponentType.ExchangePMIFastener:
                        AddPMIItem(cadModelItemModel, cadSubAssemblyRootItemModel, subcomponent, type, parent, updateData);
                        break;
                    case ComponentType.ExchangeView:
                    case ComponentType.ExchangeRICoordinateSystem:
                        break;
                    default:
                        ProcessComponentText(cadModelItemModel, cadSubAssemblyRootItemModel, subcomponent, parent, name, updateData, updateExcessFromData);
                        break;
                }
            }
        }

        /// <summary>
        /// The item's placement with the transform its state in the selected view adds: the matrix
        /// its rebuilt component is placed with.
        /// </summary>
        private static HPS.MatrixKit GetFullTransform(AssemblyItemModel assemblyItemModel)
        {
            HPS.MatrixKit matrix = assemblyItemModel.SegmentKey != null && assemblyItemModel.SegmentKey.ShowModellingMatrix(out HPS.MatrixKit own)
                ? own
                : new HPS.MatrixKit();
            AssemblyItemState state = assemblyItemModel.Graphics3DModel?.SelectedGraphics3DView?.GetAssemblyItemState(assemblyItemModel);
            return state?.TransformMatrix != null ? matrix.Multiply(state.TransformMatrix) : matrix;
        }

        /// <summary>
        /// The Exchange entity a solid, shell, point set or wire stands as in a rebuilt model: its own
        /// entity, coloured on its faces when its front colour changed.
        /// </summary>
        private static bool CreateSegmentForAssemblyGraphicsItemModel(AssemblyItemModel assemblyItemModel, bool applyFrontColor, out nint component)
        {
            component = assemblyItemModel.GetExchangeEntity();
            if (component != IntPtr.Zero && (applyFrontColor || assemblyItemModel.IsFrontFaceColorChanged == true))
                assemblyItemModel.SetEntityColor(component, applyFrontColor);
            return component != IntPtr.Zero;
        }

        /// <summary>The document counts as changed while any of its views or CAD models is.</summary>
        private void ResolveState()
        {
            bool changed = Graphics3DViews.Any(view => view != null && view.State != RegisterChangesUtilities.State.Unchanged)
                || CADModelItemModels.Any(cadModelItemModel => cadModelItemModel.State != RegisterChangesUtilities.State.Unchanged);
            _mergedStates = changed ? RegisterChangesUtilities.State.Modified : RegisterChangesUtilities.State.Unchanged;
        }

        private void InvokeStateChanged(object sender, StateChangedEventArgs e) => StateChanged?.Invoke(sender, e);

        /// <summary>A CAD model's state change may change the document's.</summary>
        private void CADModelItemModel_StateChanged(object sender, StateChangedEventArgs e) => OnGraphics3DViewportStateChanged(sender, e);

        /// <summary>
        /// Puts the built markup in the placeholder's place once its task ended: the placeholder goes,
        /// the markup (if the task made one) is added, and the task is no longer waited for.
        /// </summary>
        private void ReplacePlaceholderMarkup(PlaceholderModel placeholderMarkup, Task<MarkupModel> task, CancellationTokenSource cancellationTokenSource,
            bool useFirmMarkupTranslationDistance)
        {
            Execute.OnUIThread(() =>
            {
                foreach (GraphicsView graphicsView in GraphicsViews.Where(view => view != null))
                    placeholderMarkup.RemoveFromView(graphicsView);
                MarkupsModel.PlaceholderGroupModel.DeleteMarkupModel(placeholderMarkup);
                Events.PublishOnUIThread(new MarkupCreatedMessage(placeholderMarkup, SelectedGraphics3DView, false, true) { IsUndoing = true });
                if (task.Status == TaskStatus.RanToCompletion && task.Result != null)
                    CreateMarkup(task.Result, true);
                _runningTasks?.Remove(task);
                _cancellationTokenSources?.Remove(cancellationTokenSource);
                cancellationTokenSource.Dispose();
                RefreshUpdateCanvas();
            });
        }

        #endregion

        #region Views

        /// <summary>True once a bounding box changed the views' item states.</summary>
        public bool BoundingBoxDataChanged { get; set; }

        /// <summary>The names of the views, by view index (the names their item states are kept under).</summary>
        private string[] Graphics3DViewAliases => Graphics3DViews.Select(view => view?.Name).ToArray();

        /// <summary>The scheduler of the thread that started the call (the UI's), or the current one without such a thread.</summary>
        private static TaskScheduler UIScheduler =>
            SynchronizationContext.Current != null ? TaskScheduler.FromCurrentSynchronizationContext() : TaskScheduler.Current;

        /// <summary>Draws every item of every view as its state there says (its visibility among it).</summary>
        private void ApplyVisibilityToAllGraphics3DViews()
        {
            foreach (Graphics3DView graphics3DView in Graphics3DViews.Where(view => view != null))
            {
                foreach (AssemblyItemModel assemblyItemModel in graphics3DView.AssemblyItemStatesByAssemblyItemModel.Keys.ToList())
                    graphics3DView.ApplyAssemblyItemStateStyle(assemblyItemModel);
            }
        }

        /// <summary>Draws the item (and its descendants) in every view as its state there says.</summary>
        private void UpdateGraphicsVisibility(AssemblyItemModel assemblyItemModel)
        {
            foreach (Graphics3DView graphics3DView in Graphics3DViews.Where(view => view != null))
            {
                graphics3DView.ApplyAssemblyItemStateStyle(assemblyItemModel);
                if (assemblyItemModel is AssemblyBranchItemModel branch)
                    foreach (AssemblyItemModel child in branch.Children)
                        UpdateGraphicsVisibility(child);
            }
        }

        /// <summary>The views' texts in the current language: their widgets and labels.</summary>
        public void UpdateGraphicsViewOverlays()
        {
            foreach (Graphics3DView graphics3DView in Graphics3DViews.Where(view => view != null))
            {
                graphics3DView.UpdateLanguage();
                graphics3DView.UpdateViewTypeLabel();
            }
            UpdateCanvas();
        }

        /// <summary>Removes the lines the last section cut left in every view.</summary>
        private void DeleteOldSectionCutGeometry()
        {
            foreach (Graphics3DView graphics3DView in Graphics3DViews.Where(view => view != null))
                graphics3DView.FlushCutGeometry();
        }

        /// <summary>Sets the item's alpha in the view the assembly tree shows.</summary>
        public void SetAlphaForAssemblyItem(AssemblyItemModel assemblyItemModel, float alpha) =>
            SetAlphaForAssemblyItem(assemblyItemModel, alpha, AssociatedViewIndex);

        /// <summary>Whether the section shows the cut material of the item, in every view.</summary>
        public void SetSectionCutMaterialForAssemblyItem(AssemblyItemModel assemblyItemModel, bool sectionCutMaterial, bool hideCutMaterial = true,
            bool applyState = true, bool applyStyle = true)
        {
            for (int viewIndex = 0; viewIndex < MaxNumberOfGraphicsViews; viewIndex++)
                SetSectionCutMaterialForAssemblyItem(assemblyItemModel, sectionCutMaterial, viewIndex, hideCutMaterial, applyState, applyStyle);
        }

        /// <summary>Stores in the view whether the section shows the cut material of the item.</summary>
        private void SetSectionCutMaterialStateForAssemblyItem(AssemblyItemModel assemblyItemModel, bool sectionCutMaterial, int viewIndex)
        {
            SetAssemblyItemStatePropertyFromGraphics3DView(assemblyItemModel, viewIndex, sectionCutMaterial,
                (graphics3DView, item, value) => graphics3DView.SetSectionCutMaterialForAssemblyItem(item, value), applyStyle: false);
        }

        /// <summary>Draws the item's cut material in the view as stored, hiding it where the item has none to show.</summary>
        private void SetSectionCutMaterialStyleForAssemblyItem(AssemblyItemModel assemblyItemModel, bool sectionCutMaterial, int viewIndex, bool hideCutMaterial)
        {
            Graphics3DView graphics3DView = Graphics3DViews[viewIndex];
            if (graphics3DView == null)
                return;
            graphics3DView.ApplyAssemblyItemStateStyle(assemblyItemModel);
            assemblyItemModel.SetWhetherCutMaterialIsHidden(hideCutMaterial && !sectionCutMaterial, viewIndex, false, true);
        }

        #endregion

        #region Attaching CAD models

        /// <summary>Shows a loaded subassembly in every view (its startup states when its CAD model loaded), fitted when asked.</summary>
        private void InitGraphicsViews(SubassemblyItemModel subassemblyItemModel, bool isCADModelLoaded, bool isModelFit) =>
            AddView(subassemblyItemModel, isCADModelLoaded, isModelFit);

        /// <summary>The group of the CAD views of the document's models.</summary>
        public Models.Views.CADViewGroupModel CADViewGroupModel => Views3DModel?.CADViewGroupModel;

        /// <summary>Makes the CAD model the document's root model (the one its references are shared from).</summary>
        private void SetRootCADModelExchange(HPS.Exchange.CADModel cadModel)
        {
            _cadModel = cadModel;
        }

        /// <summary>
        /// Places the CAD model by the given matrix (none: where it is); with <paramref name="fixScale"/> the
        /// matrix's scale is dropped, so that only its rotation and translation apply.
        /// </summary>
        private static void SetCADModelParameters(CADModelItemModel cadModelItemModel, float[] modellingMatrix, bool fixScale)
        {
            if (modellingMatrix == null || modellingMatrix.Length != 16)
                return;
            var elements = (float[])modellingMatrix.Clone();
            if (fixScale)
            {
                for (int row = 0; row < 3; row++)
                {
                    double length = Math.Sqrt(elements[row * 4] * elements[row * 4] + elements[row * 4 + 1] * elements[row * 4 + 1] + elements[row * 4 + 2] * elements[row * 4 + 2]);
                    if (length > 0)
                        for (int column = 0; column < 3; column++)
                            elements[row * 4 + column] = (float)(elements[row * 4 + column] / length);
                }
            }
            cadModelItemModel.CADModel.GetModel().GetSegmentKey().SetModellingMatrix(new HPS.MatrixKit(elements));
        }

        /// <summary>
        /// Shows a newly attached CAD model (or loaded subassembly) in every view: with <paramref name="applyStartupStates"/>
        /// its startup item states join each view's, and with <paramref name="zoomFit"/> each view is fitted.
        /// </summary>
        private void AddView(CADSubAssemblyRootItemModel cadModelItemModel, bool applyStartupStates, bool zoomFit)
        {
            foreach (Graphics3DView graphics3DView in Graphics3DViews.Where(view => view != null))
            {
                List<AssemblyItemModel> previousAssemblyItemModels = graphics3DView.AssemblyItemStatesByAssemblyItemModel.Keys.ToList();
                if (applyStartupStates && cadModelItemModel.StartupGeometryData != null)
                    graphics3DView.AddGeometryData(cadModelItemModel.StartupGeometryData.AssemblyItemStatesByAssemblyItemModel);
                ApplyAssemblyStatesToView(graphics3DView, previousAssemblyItemModels);
                if (zoomFit)
                    graphics3DView.ZoomFit(false);
            }
            UpdateCanvas();
        }

        #endregion
    }
}
