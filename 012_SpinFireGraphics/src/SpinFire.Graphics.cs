/*
 * Holds part of the 3D graphics model's state: rendering and export options, layout and view
 * widget settings, bounding boxes accumulated over the scene, lazily created highlight kits and
 * analysis models, and a helper that prepares an assembly item's color entity. Most properties
 * wrap a backing field. Setters that change how things look do more: they skip unchanged values,
 * push the new value into every Graphics3DView, then redraw or publish a message on the UI thread
 * through Events. The bounding-box members start from an initialized box and grow it with each
 * scene child's box, or with each top-level visible item's box.
 */
using System;
using System.Collections.Generic;

using Caliburn.Micro;
using SpinFire.Common.Messages;
using SpinFire.Common.Utilities;
using SpinFire.Controls.TreeListView;
using iio = SpinFire.IO.Data;
using iop = SpinFire.IO.Options;
using lin = SpinFire.LinearAlgebra;
using sfgc = SpinFire.Graphics.Collections.Generic;

namespace SpinFire.Graphics
{
    using SelectionMode = Models.Options.SelectionModeOptionModel.SelectionMode;

    public partial class Graphics3DModel : GraphicsModel, IHandle<UpdateLanguageMessage>
    {
        // Fields behind the properties below.
        private HPS.SegmentKey _segmentStyleKey;
        private bool _isDisposed;
        private bool _isRotationModeCursorOn;
        private bool _isSectionCutInitialized;
        private HPS.IncludeKey _rotationCursorIncludeKey;
        // Translated names of the item types, read once by LoadTranslatedStringNames.
        private static string AssemblyItemTypeName;
        private static string PartItemType;
        private static string BRepItemType;
        private static string PolyBRepItemType;
        private static string OpenShellItemType;
        private static string SetItemType;
        private static string SurfaceItemType;
        private static string PointsetItemType;
        private static string PolylineItemType;
        private static string PlaneItemType;
        private static string PolywireItemType;
        /// <summary>The factor that turns a volume in the model's unit into cubic millimetres.</summary>
        public double SolidVolumeScalingFactor { get; private set; } = 1.0;
        /// <summary>While true, section planes keep their size when the model changes.</summary>
        public bool IsPreventResizePlane { get; set; }
        private bool _generateMissingEdgesForPRCandSTL;
        private bool _backfaceCulling;
        private HPS.HighlightOptionsKit _highlightPMIOptionsKit;
        private HPS.HighlightOptionsKit _highlightCursorCrossOptionsKit;
        /// <summary>
        /// Maps a packing result hash id to that result's packing area lists. Other code reaches it
        /// only through the internal Packing3DByPackingResultHashId property.
        /// </summary>
        private Dictionary<string, Models.Packing3D.PackingPartSelectionBoxModel.PackingAreaList[]> _packing3DByPackingResultHashId;
        private HPS.SegmentKey _rotationCursorSegmentKey;
        private System.Windows.Media.Color _profileEdgeColor;
        private System.Windows.Media.Color _profileFaceColor;
        private bool _coordinateSystemsDisplayed;
        private bool _pMIHiddenOnLoad;
        private bool _isPellenix3DModel;
        private bool _includeBRep;
        private bool _autoZoomFitEnabled;
        private bool _autoUpdateViewEnabled;
        private bool _savePreview3D;
        private bool _cullingEnabled;
        private bool _profileEdgesAndFacesOnSectionCutEnabled;
        private uint _cullingLevel;
        private bool _depthPeelingLayersEnabled;
        private uint _depthPeelingLayers;
        private bool _antiAliasing;
        private bool _frontRenderedPMI;
        private int _animationSpeed;
        private bool _isLoadedPartially;
        private int _associatedViewIndex;
        /// <summary>
        /// Subassemblies keyed by file path. The paired map below records, for the same paths,
        /// which assemblies contain them.
        /// </summary>
        private Dictionary<string, List<Models.Assembly.SubassemblyItemModel>> _loadedSubassembliesByFilePath;
        private Dictionary<string, HashSet<Models.Assembly.AssemblyItemModel>> _assembliesContainingSubassembliesByFilePath;
        /// <summary>
        /// Null means no explicit value has been stored. In that case IsShattered falls back to
        /// IsLoadedPartially.
        /// </summary>
        private bool? _savedAsShattered;
        private bool _autoSpin3DEnabled;
        private bool _isInitialViewportSetup;
        private bool _isSurfacesOnDemandEnabled;
        private bool _isFeatureTreesEnabled;
        private float _cADModelUnitsRatio;

        #region Highlights

        /// <summary>
        /// Created lazily: the first get creates a new root segment and caches it in the field.
        /// Every later get returns that same key, so callers can add to or clear the segment
        /// knowing they share one instance.
        /// </summary>
        public HPS.SegmentKey RotationCursorSegmentKey
        {
            get { return _rotationCursorSegmentKey ?? (_rotationCursorSegmentKey = HPS.Database.CreateRootSegment()); }
        }

        #endregion

        #region Properties

        /// <summary>
        /// The setter does nothing when the value is unchanged, so re-selecting the current layout
        /// causes no re-layout and no prompt. On a change it stores the type, selects the matching
        /// layout in the layouts model, applies it, and only then prompts for view improvements.
        /// </summary>
        public iio.Layouts.LayoutType SelectedLayoutType
        {
            get { return _layoutType; }
            set
            {
                if (_layoutType != value)
                {
                    _layoutType = value;
                    _graphicsLayoutsModel.SelectLayout(_layoutType);
                    ApplyLayout(true);

                    PromptForViewImprovements();
                }
            }
        }

        #region Materials

        /// <summary>
        /// Gets or sets the materials.
        /// </summary>
        public List<Common.ViewModels.MaterialViewModel> Materials
        {
            get { return _materialsInDrawings; }
            private set { _materialsInDrawings = value; }
        }

        /// <summary>
        /// Gets or sets the selected material.
        /// </summary>
        public Common.ViewModels.MaterialViewModel SelectedMaterial
        {
            get { return _selectedMaterial; }
            set { _selectedMaterial = value; }
        }

        /// <summary>
        /// Gets the material view models by <see cref="Models.Assembly.AssemblyItemModel" />.
        /// </summary>
        public Dictionary<Models.Assembly.AssemblyItemModel, Common.ViewModels.MaterialViewModel>
            MaterialViewModelsByAssemblyItemModel { get { return _materialsByAssemblyItem; } }

        #endregion


        public iop.Visualization.AngleProjection SelectedAngleProjection
        {
            get { return _angleProjection; }
            private set { _angleProjection = value; }
        }

        public iop.Visualization.CameraProjection SelectedCameraProjection
        {
            get { return _cameraProjection; }
            set { _cameraProjection = value; }
        }

        /// <summary>
        /// Gets the profile edge color of the entire scene.
        /// </summary>
        public System.Windows.Media.Color ProfileEdgeColor
        {
            get { return _profileEdgeColor; }
            private set { _profileEdgeColor = value; }
        }

        /// <summary>
        /// Gets the profile face color of the entire scene.
        /// </summary>
        public System.Windows.Media.Color ProfileFaceColor
        {
            get { return _profileFaceColor; }
            private set { _profileFaceColor = value; }
        }

        /// <summary>
        /// Exposed as the inverse of Scene.HideCutMaterial, so no separate field is kept. A setter
        /// call with the current value returns early and neither redraws nor publishes. Otherwise
        /// it flips the scene flag, updates the canvas and publishes the hide state. For example,
        /// setting true publishes SectionCutMaterialMessage(false).
        /// </summary>
        public bool ShowCutMaterial
        {
            get { return !Scene.HideCutMaterial; }
            set
            {
                if (value == ShowCutMaterial) { return; }

                Scene.HideCutMaterial = !value;
                UpdateCanvas();

                Events.PublishOnUIThread(new Messages.SectionCutMaterialMessage(!value));
            }
        }

        public bool CoordinateSystemsDisplayed
        {
            get { return _coordinateSystemsDisplayed; }
            private set { _coordinateSystemsDisplayed = value; }
        }

        public SelectionMode CurrentSelectionMode
        {
            get { return _selectionMode; }
            private set { _selectionMode = value; }
        }

        public iop.Import.ConstructionAndReferences ConstructionAndReferences
        {
            get { return _constructionAndReferences; }
            private set { _constructionAndReferences = value; }
        }

        public bool PMIHiddenOnLoad
        {
            get { return _pMIHiddenOnLoad; }
            private set { _pMIHiddenOnLoad = value; }
        }

        /// <summary>
        /// True for an IGES import, or for a STEP import whose OrientationHealing option is off.
        /// Because &amp;&amp; binds tighter than ||, the STEP test is grouped first. For example,
        /// STEP with OrientationHealing on gives false, IGES gives true, and any other import type
        /// or a null ImportModel gives false.
        /// </summary>
        public bool ForceHealing
        {
            get
            {
                var stepImportModel = ImportModel as Models.Import.STEPImportModel;

                return (stepImportModel != null && !stepImportModel.Options.OrientationHealing || ImportModel is Models.Import.IGESImportModel);
            }
        }

        #region Views

        /// <summary>
        /// Builds a new list on each get from the selected layout's views, keeping their order.
        /// Changes to the returned list do not affect the layout.
        /// </summary>
        public List<Graphics3DView> VisibleViews
        {
            get
            {
                List<Graphics3DView> visibleViews = new List<Graphics3DView>();

                foreach (Layouts.LayoutView layoutView in _graphicsLayoutsModel.SelectedLayout.GraphicsLayoutViews)
                {
                    visibleViews.Add(layoutView.ViewRectangle.Graphics3DView);
                }

                return visibleViews;
            }
        }

        public HPS.Point[] ModelAxisAlignedBoundingBox
        {
            get { return GetModelAxisAlignedBoundingBox(); }
        }

        /// <summary>
        /// Starts from an initialized box and merges the box of each direct scene child. A child
        /// whose box is null or fails IsValid is skipped. If no child contributes, the initialized
        /// box comes back unchanged, so callers should test the result with IsValid, as
        /// GetModelOrVisibleAxisAlignedBoundingBox does. useCache is passed on to each child's box
        /// query.
        /// </summary>
        public HPS.Point[] GetModelAxisAlignedBoundingBox(bool useCache = false)
        {
            var currentView = SelectedGraphics3DView;

            var axisAlignedBoundingBox =
                Utilities.BoundingBoxUtilities.InitializeAxisAlignedBoundingBox();

            // Iterate through the components within our scene
            foreach (var item in Scene.Children)
            {
                // Get the AABB for this item
                var itemAABB = item.GetAxisAlignedBoundingBox(out _, currentView, cachedAxisAlignedBoundingBox:useCache);

                if (itemAABB != null && Utilities.BoundingBoxUtilities.IsValid(itemAABB))
                {
                    Utilities.BoundingBoxUtilities.AccumulateAxisAlignedBoundingBox(itemAABB, 
                        ref axisAlignedBoundingBox);
                }
            }

            return axisAlignedBoundingBox;
        }

        /// <summary>
        /// Chooses the box from scene visibility. When the scene is hidden it uses every child's
        /// box; otherwise it uses only the top visible items. In either branch, if the first result
        /// is null or invalid, it retries once with the opposite cache flag. For example, useCache
        /// true giving an invalid box leads to a fresh computation with useCache false. The initial
        /// value here is always replaced by one of the branches.
        /// </summary>
        public HPS.Point[] GetModelOrVisibleAxisAlignedBoundingBox(bool useCache = false)
        {
            HPS.Point[] axisAlignedBoundingBox = Utilities.BoundingBoxUtilities.InitializeAxisAlignedBoundingBox();

            if (Scene.IsVisible == false)
            {
                axisAlignedBoundingBox = GetModelAxisAlignedBoundingBox(useCache);
                if (axisAlignedBoundingBox == null || !Utilities.BoundingBoxUtilities.IsValid(axisAlignedBoundingBox))
                    axisAlignedBoundingBox = GetModelAxisAlignedBoundingBox(!useCache);
            }
            else
            {
                axisAlignedBoundingBox = GetAxisAlignedBoundingBoxVisible(useCache);
                if (axisAlignedBoundingBox == null || !Utilities.BoundingBoxUtilities.IsValid(axisAlignedBoundingBox))
                    axisAlignedBoundingBox = GetAxisAlignedBoundingBoxVisible(!useCache);
            }

            return axisAlignedBoundingBox;
        }

        public HPS.Point[] AxisAlignedBoundingBoxVisible 
        {
            get { return GetAxisAlignedBoundingBoxVisible(); }
        }

        /// <summary>
        /// Unlike GetModelAxisAlignedBoundingBox, this goes one level deeper. For each scene child
        /// it asks BoundingBoxModel.GetTopVisibleItems for the top visible items and merges only
        /// their valid boxes. Children with no visible items add nothing.
        /// </summary>
        public HPS.Point[] GetAxisAlignedBoundingBoxVisible(bool useCache = false)
        {
            var currentView = SelectedGraphics3DView;

            var axisAlignedBoundingBox =
                Utilities.BoundingBoxUtilities.InitializeAxisAlignedBoundingBox();

            // Iterate through the components within our scene
            foreach (var item in Scene.Children)
            {
                var topLevelItems = Models.Markups.BoundingBoxModel.GetTopVisibleItems(item);

                foreach (var axisItem in topLevelItems)
                {
                    // Get the AABB for this item
                    var itemAABB = axisItem.GetAxisAlignedBoundingBox(out _, currentView, cachedAxisAlignedBoundingBox: useCache);

                    if (itemAABB != null && Utilities.BoundingBoxUtilities.IsValid(itemAABB))
                    {
                        Utilities.BoundingBoxUtilities.AccumulateAxisAlignedBoundingBox(itemAABB,
                            ref axisAlignedBoundingBox);
                    }
                }
            }

            return axisAlignedBoundingBox;
        }

        /// <summary>
        /// Always asks each scene child for its cached box in the selected view. Each returned box
        /// is merged straight into the accumulator.
        /// </summary>
        public HPS.Point[] AnnotationsAxisAlignedBoundingBox
        {
            get
            {
                var axisAlignedBoundingBox =
                    Utilities.BoundingBoxUtilities.InitializeAxisAlignedBoundingBox();

                // Iterate through the components within our scene
                foreach (var item in Scene.Children)
                {
                    // Get the AABB for this item
                    var itemAABB = item.GetAxisAlignedBoundingBox(out _,
                        SelectedGraphics3DView, cachedAxisAlignedBoundingBox: true);

                    Utilities.BoundingBoxUtilities.AccumulateAxisAlignedBoundingBox(itemAABB,
                        ref axisAlignedBoundingBox);
                }

                return axisAlignedBoundingBox;
            }
        }

        #endregion

        #region Measurement Preferences

        /// <summary>
        /// The setter stores the value and publishes WeightUnitMessage on every set, including when
        /// the value is unchanged, so listeners may refresh redundantly.
        /// </summary>
        public Models.Options.WeightUnitOptionModel.WeightUnit WeightUnit
        {
            get { return _weightUnit; }
            set
            {
                _weightUnit = value;

                Events.PublishOnUIThread(new Messages.WeightUnitMessage());
            }
        }

        /// <summary>
        /// Derived from WeightUnit on each get, so it always matches the current unit without being
        /// stored.
        /// </summary>
        public string WeightUnitAbbreviation
        {
            get { return Utilities.MarkupUtilities.GetAbbreviation(WeightUnit); }
        }

        #endregion

        #region Axis Triad / Navigation Cube

        /// <summary>
        /// Gets whether this exchange data's associated cad format is from Pellenix (3D)
        /// </summary>
        public bool IsPellenix3DModel
        {
            get { return _isPellenix3DModel; }
            private set { _isPellenix3DModel = value; }
        }

        /// <summary>
        /// Stores a set of conditional include keys provided by the client
        /// </summary>
        public HPS.IncludeKey[] IncludeKeys
        {
            get { return _conditionalIncludeKeys; }
            private set { _conditionalIncludeKeys = value; }
        }

        /// <summary>
        /// Stores the initial conditional expressions provided by the client
        /// to set the initial view (which 3d rep should be displayed as default)
        /// </summary>
        public HPS.ConditionalExpression[] ViewConditionalExpressions
        {
            get { return _conditionalExpressions; }
            private set { _conditionalExpressions = value; }
        }

        /// <summary>
        /// Gets or sets whether the axis triad should be displayed.
        /// </summary>
        public bool DisplayAxisTriad
        {
            // On a change it enables or disables the triad in every view and refreshes each
            // triad's properties. It then refreshes the canvas once for all views instead of
            // updating each view.
            get { return _displayAxisTriad; }
            set
            {
                if (_displayAxisTriad != value)
                {
                    _displayAxisTriad = value;

                    foreach (var view in Graphics3DViews)
                    {
                        view.AxisTriadModel.Enabled = _displayAxisTriad;
                        view.AxisTriadModel.UpdateProperties();
                    }

                    RefreshUpdateCanvas();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the navigation cube is displayed.
        /// </summary>
        public bool DisplayNavigationCube
        {
            // Unlike DisplayAxisTriad, this updates each view on its own after refreshing its
            // cube's properties, and calls no shared canvas refresh.
            get { return _displayNavigationCube; }
            set
            {
                if (_displayNavigationCube != value)
                {
                    _displayNavigationCube = value;

                    foreach (var view in Graphics3DViews)
                    {
                        view.NavigationCubeModel.Enabled = _displayNavigationCube;
                        view.NavigationCubeModel.UpdateProperties();
                        view.Update();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the location of the axis triad.
        /// </summary>
        public iop.Visualization.WidgetLocation AxisTriadLocation
        {
            // Pushes the new location to every view's triad and refreshes its properties. This
            // setter triggers no view update or canvas refresh.
            get { return _axisTriadLocation; }
            set
            {
                if (_axisTriadLocation != value)
                {
                    _axisTriadLocation = value;

                    foreach (var view in Graphics3DViews)
                    {
                        view.AxisTriadModel.Location = _axisTriadLocation;
                        view.AxisTriadModel.UpdateProperties();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the location of the navigation cube.
        /// </summary>
        public iop.Visualization.WidgetLocation NavigationCubeLocation
        {
            // Same propagation as AxisTriadLocation, plus an Update call on each view so the cube
            // moves right away.
            get { return _navigationCubeLocation; }
            set
            {
                if (_navigationCubeLocation != value)
                {
                    _navigationCubeLocation = value;

                    foreach (var view in Graphics3DViews)
                    {
                        view.NavigationCubeModel.Location = _navigationCubeLocation;
                        view.NavigationCubeModel.UpdateProperties();
                        view.Update();
                    }
                }
            }
        }

        #endregion

        #region BRep Tuning

        public bool GradientEnabled
        {
            get { return _useGradientBackground; }
            set { _useGradientBackground = value; }
        }

        /// <summary>
        /// Gets a thread safe hash set of <see cref="HPS.Key"/>s without components.
        /// </summary>
        public ConcurrentHashSet<HPS.Key> KeysWithoutComponents
        {
            get { return _hiddenKeys; }
            private set { _hiddenKeys = value; }
        }

        /// <summary>
        /// Gets or sets the collection of SolidItemModels by Guid
        /// </summary>
        public Dictionary<Guid, Models.Assembly.SolidItemModel> SolidItemModelsByGuid
        {
            get { return _solidItemModelsById; }
            private set { _solidItemModelsById = value; }
        }

        public Dictionary<Guid, Models.Assembly.OpenShellItemModel> OpenShellItemModelsByGuid
        {
            get { return _openShellItemModelsById; }
            private set { _openShellItemModelsById = value; }
        }

        public Dictionary<Guid, Models.Assembly.SetItemModel> SetItemModelsByGuid
        {
            get { return _setItemModelsById; }
            private set { _setItemModelsById = value; }
        }

        #endregion

        public iop.Export.PRCBRepCompression BRepCompression
        {
            get { return _prcBRepCompression; }
            set { _prcBRepCompression = value; }
        }

        public bool IncludeBRep
        {
            get { return _includeBRep; }
            set { _includeBRep = value; }
        }

        public bool AutoZoomFitEnabled
        {
            get { return _autoZoomFitEnabled; }
            set { _autoZoomFitEnabled = value; }
        }

        public bool AutoUpdateViewEnabled
        {
            get { return _autoUpdateViewEnabled; }
            set { _autoUpdateViewEnabled = value; }
        }

        public bool TessellationCompression
        {
            get { return _prcCompressTessellation; }
            set { _prcCompressTessellation = value; }
        }

        public bool SavePreview3D
        {
            get { return _savePreview3D; }
            set { _savePreview3D = value; }
        }

        public bool CullingEnabled
        {
            get { return _cullingEnabled; }
            set { _cullingEnabled = value; }
        }

        public bool ProfileEdgesAndFacesOnSectionCutEnabled
        {
            get { return _profileEdgesAndFacesOnSectionCutEnabled; }
            set { _profileEdgesAndFacesOnSectionCutEnabled = value; }
        }

        public uint CullingLevel
        {
            get { return _cullingLevel; }
            set { _cullingLevel = value; }
        }

        public bool DepthPeelingLayersEnabled
        {
            get { return _depthPeelingLayersEnabled; }
            set { _depthPeelingLayersEnabled = value; }
        }

        public uint DepthPeelingLayers
        {
            get { return _depthPeelingLayers; }
            set { _depthPeelingLayers = value; }
        }

        public bool AntiAliasing
        {
            get { return _antiAliasing; }
            set { _antiAliasing = value; }
        }

        public bool FrontRenderedPMI
        {
            get { return _frontRenderedPMI; }
            set { _frontRenderedPMI = value; }
        }

        public int AnimationSpeed
        {
            get { return _animationSpeed; }
            private set { _animationSpeed = value; }
        }

        public List<Models.Assembly.SubassemblyItemModel> SubassemblyItemModels
        {
            get { return _loadedSubassemblies; }
            private set { _loadedSubassemblies = value; }
        }

        public bool GenerateMissingEdgesForPRCandSTL
        {
            get { return _generateMissingEdgesForPRCandSTL; }
            set { _generateMissingEdgesForPRCandSTL = value; }
        }

        public bool BackfaceCulling
        {
            get { return _backfaceCulling; }
            set { _backfaceCulling = value; }
        }

        public bool IsLoadedPartially
        {
            get { return _isLoadedPartially; }
            private set { _isLoadedPartially = value; }
        }

        public iio.Layouts.LayoutsData InitialGraphicsLayoutsData
        {
            get { return _layoutsData; }
            set { _layoutsData = value; }
        }

        public Models.Views.Serialization.Graphics3DViewsData InitialGraphics3DViewsData
        {
            get { return _graphics3DViewsData; }
            set { _graphics3DViewsData = value; }
        }

        public int AssociatedViewIndex
        {
            get { return _associatedViewIndex; }
            private set { _associatedViewIndex = value; }
        }

        /// <summary>
        /// Gets or sets the loaded subassemblies by file path.
        /// </summary>
        public Dictionary<string, List<Models.Assembly.SubassemblyItemModel>> LoadedSubassembliesByFilePath
        {
            get { return _loadedSubassembliesByFilePath; }
            private set { _loadedSubassembliesByFilePath = value; }
        }

        /// <summary>
        /// Gets or sets the assemblies containing subassemblies by file path.
        /// </summary>
        public Dictionary<string, HashSet<Models.Assembly.AssemblyItemModel>> AssembliesContainingSubassembliesByFilePath
        {
            get { return _assembliesContainingSubassembliesByFilePath; }
            set { _assembliesContainingSubassembliesByFilePath = value; }
        }

        public bool? SavedAsShattered
        {
            get { return _savedAsShattered; }
            set { _savedAsShattered = value; }
        }

        /// <summary>
        /// An explicitly stored SavedAsShattered wins, even when false. Only when it is null does
        /// the result follow IsLoadedPartially. For example, SavedAsShattered null with a partial
        /// load gives true, while SavedAsShattered false with a partial load gives false.
        /// </summary>
        public bool IsShattered { get { return SavedAsShattered ?? IsLoadedPartially; } }

        public bool AutoSpin3DEnabled
        {
            get { return _autoSpin3DEnabled; }
            private set { _autoSpin3DEnabled = value; }
        }

        /// <summary>
        /// Gets all view splitters
        /// </summary>
        public List<Layouts.ViewSplitter> ViewSplitters
        {
            // Collects splitters from every layout in the layouts model, not just the selected
            // one. It builds a new list on each get.
            get
            {
                List<Layouts.ViewSplitter> viewSplitters = 
                    new List<Layouts.ViewSplitter>();

                foreach (var layout in _graphicsLayoutsModel.GraphicsLayouts)
                {
                    viewSplitters.AddRange(layout.ViewSplitters);
                }

                return viewSplitters;
            }
        }

        /// <summary>
        /// Gets all view splitter nodes
        /// </summary>
        public List<Layouts.ViewSplitterNode> ViewSplitterNodes
        {
            // Like ViewSplitters, this gathers nodes across all layouts into a new list each time.
            get
            {
                List<Layouts.ViewSplitterNode> viewSplitterNodes =
                    new List<Layouts.ViewSplitterNode>();

                foreach (var layout in _graphicsLayoutsModel.GraphicsLayouts)
                {
                    viewSplitterNodes.AddRange(layout.ViewSplitterNodes);
                }

                return viewSplitterNodes;
            }
        }

        #region Model Analysis

        /// <summary>
        /// Gets the <see cref="Models.Analysis.DraftAngleAnalysisModel" />.
        /// </summary>
        public Models.Analysis.DraftAngleAnalysisModel DraftAngleAnalysisModel
        {
            // Created on first access with this model as its owner and cached afterwards. The wall
            // thickness and curvature models below follow the same pattern.
            get { return _draftAngleAnalysisModel ?? (_draftAngleAnalysisModel = new Models.Analysis.DraftAngleAnalysisModel(this)); }
        }

        /// <summary>
        /// Gets the <see cref="Models.Analysis.WallThicknessAnalysisModel" />.
        /// </summary>
        public Models.Analysis.WallThicknessAnalysisModel WallThicknessAnalysisModel
        {
            get { return _wallThicknessAnalysisModel ?? (_wallThicknessAnalysisModel = new Models.Analysis.WallThicknessAnalysisModel(this)); }
        }

        /// <summary>
        /// Gets the <see cref="Models.Analysis.CurvatureAnalysisModel" />.
        /// </summary>
        public Models.Analysis.CurvatureAnalysisModel CurvatureAnalysisModel
        {
            get { return _curvatureAnalysisModel ?? (_curvatureAnalysisModel = new Models.Analysis.CurvatureAnalysisModel(this)); }
        }

        #endregion

        /// <summary>
        /// Gets whether the current view is a user view
        /// </summary>
        public bool IsCurrentViewAUserView
        {
            get
            {
                // Reads SelectedGraphics3DView directly, so a selected view must exist when this
                // is read.
                return SelectedGraphics3DView.UserViewItemModel != null;
            }
        }

        /// <summary>
        /// Gets whether a viewport should override cad provided viewport
        /// </summary>
        public bool IsInitialViewportSetup
        {
            get { return _isInitialViewportSetup; }
            private set { _isInitialViewportSetup = value; }
        }

        /// <summary>
        /// Stores all loaded ModelCompareModels by Guid
        /// </summary>
        public Dictionary<string, Models.Analysis.ModelCompareModel> ModelCompareModelsByGuid
        {
            get { return _cachedModelCompareModels; }
            private set { _cachedModelCompareModels = value; }
        }

        public Interfaces.IModelCompareViewModel ModelCompareViewModel
        {
            get { return _modelCompareViewModel; }
            set { _modelCompareViewModel = value; }
        }

        public Interfaces.IModelCompareResultsViewModel ModelCompareResultsViewModel
        {
            get { return _modelCompareResultsViewModel; }
            set { _modelCompareResultsViewModel = value; }
        }

        #region Analysis View

        public Interfaces.IColorBarAnalysisViewModel AnalysisViewModel
        {
            get { return _colorBarAnalysisViewModel; }
            set { _colorBarAnalysisViewModel = value; }
        }

        public Interfaces.IAnalysisResultsViewModel AnalysisResultsViewModel
        {
            get { return _analysisResultsViewModel; }
            set { _analysisResultsViewModel = value; }
        }

        #endregion


        #region Packing View
        public Interfaces.IPacking3DViewModel Packing3DViewModel
        {
            get { return _packing3DViewModel; }
            set { _packing3DViewModel = value; }
        }

        public Interfaces.IPackingResultsViewModel PackingResultsViewModel
        {
            get { return _packingResultsViewModel; }
            set { _packingResultsViewModel = value; }
        }

        internal Dictionary<string, Models.Packing3D.PackingPartSelectionBoxModel.PackingAreaList[]> Packing3DByPackingResultHashId
        {
            get { return _packing3DByPackingResultHashId; }
            set { _packing3DByPackingResultHashId = value; }
        }

        #endregion

        public Dictionary<string, Models.Analysis.DraftAngleAnalysisGraphicsModel> DraftAngleAnalysisGraphicsModelsByID
        {
            get { return _cachedDraftAngleAnalysisGraphicsModels; }
            set { _cachedDraftAngleAnalysisGraphicsModels = value; }
        }

        public Dictionary<string, Models.Analysis.WallThicknessAnalysisGraphicsModel> WallThicknessAnalysisGraphicsModelsByID
        {
            get { return _cachedWallThicknessAnalysisGraphicsModels; }
            set { _cachedWallThicknessAnalysisGraphicsModels = value; }
        }

        public Dictionary<string, Models.Analysis.CurvatureAnalysisGraphicsModel> CurvatureAnalysisGraphicsModelsByID
        {
            get { return _cachedCurvatureAnalysisGraphicsModels; }
            set { _cachedCurvatureAnalysisGraphicsModels = value; }
        }

        /// <summary>
        /// Gets the cad metadata by Guid
        /// </summary>
        public Dictionary<string, Models.Assembly.Serialization.ExternalMetadataAssemblyData> ExternalMetadataAssemblyDataByID
        {
            get { return _externalMetadataAssemblyData; }
            private set { _externalMetadataAssemblyData = value; }
        }

        public bool IsSurfacesOnDemandEnabled
        {
            get { return _isSurfacesOnDemandEnabled; }
            private set { _isSurfacesOnDemandEnabled = value; }
        }

        public bool IsFeatureTreesEnabled { get { return _isFeatureTreesEnabled; } }

        public float CADModelUnitsRatio
        {
            get { return _cADModelUnitsRatio; }
            private set { _cADModelUnitsRatio = value; }
        }

        /// <summary>
        /// An event buffer for child events of assembly items. The property name describes
        /// visibility changes, but the buffer's type only fixes the event arguments.
        /// </summary>
        public sfgc.EventBuffer<ChildEventArgs<Models.Assembly.AssemblyItemModel>> VisibilityChanged
        {
            get { return _assemblyItemChildrenEventBuffer; }
            private set { _assemblyItemChildrenEventBuffer = value; }
        }

        public HPS.HighlightOptionsKit HighlightOptionsKit 
        {
            get
            {
                // Built once on first access with the common highlight style and the default
                // overlay. Later gets return the same kit, so changes made to it by callers
                // persist.
                if (_selectionHighlightOptions == null)
                {
                    _selectionHighlightOptions = new HPS.HighlightOptionsKit();
                    _selectionHighlightOptions.SetStyleName(Managers.StyleManager.GetStyleName(Managers.StyleManager.Style.CommonHighlight));
                    _selectionHighlightOptions.SetOverlay(HPS.Drawing.Overlay.Default);
                }

                return _selectionHighlightOptions;
            }
        }

        public HPS.HighlightOptionsKit HighlightPMIOptionsKit
        {
            get 
            {
                // Built lazily like HighlightOptionsKit, but named after the PMI highlight style.
                if (_highlightPMIOptionsKit == null)
                {
                    _highlightPMIOptionsKit = new HPS.HighlightOptionsKit();
                    _highlightPMIOptionsKit.SetStyleName(Managers.StyleManager.GetStyleName(Managers.StyleManager.Style.CommonPMIHighlight));
                    _highlightPMIOptionsKit.SetOverlay(HPS.Drawing.Overlay.Default);
                }

                return _highlightPMIOptionsKit;
            }
        }

        public HPS.HighlightOptionsKit HighlightCursorCrossOptionsKit
        {
            get
            {
                // Built lazily with the cursor-cross highlight style and the default overlay.
                if (_highlightCursorCrossOptionsKit == null)
                {
                    _highlightCursorCrossOptionsKit = new HPS.HighlightOptionsKit();
                    _highlightCursorCrossOptionsKit.SetStyleName(Managers.StyleManager.GetStyleName(Managers.StyleManager.Style.CursorCrossHighlight));
                    _highlightCursorCrossOptionsKit.SetOverlay(HPS.Drawing.Overlay.Default);
                }

                return _highlightCursorCrossOptionsKit;
            }
        }

        #endregion

        /// <summary>
        /// Decides which entity carries an item's color and reports it through bubblingEntity. The
        /// return value is true when that entity is non-zero. There is a shortcut: if the item is
        /// visible, its branch is not transformed at or below this level, its front-face color is
        /// unchanged at or below, and no selected parent applies, the item's own exchange entity is
        /// handed back with no new aspect entity. Otherwise a specular color aspect entity is
        /// fetched, colored, and given the item's flip matrix.
        /// </summary>
        private static bool SetEntityColorAndSpecular(Models.Assembly.AssemblyItemModel item, bool parentHasOptions, out IntPtr bubblingEntity)
        {
            // Computed before any branch because both the shortcut condition and the color path
            // depend on whether a selected parent applies to this item.
            bool parentIsSelected = GetParentIsSelected(item, parentHasOptions);

            // Starts as IntPtr.Zero. If the Hoops call leaves it unset, the method returns false.
            IntPtr specularColorEntity = default;
            string       specularColorMonitor = null;

            if (item.IsVisible == true)
            {
                var branchItem = item.AssemblyBranchItemModel;

                // Each condition here must hold for the shortcut. A transformed or recolored
                // branch, or a selected parent, falls through to building the specular aspect
                // entity.
                if (branchItem != null && branchItem.IsCurrentLevelOrBelowTransformed == false)
                {
                    branchItem = item.AssemblyBranchItemModel;

                    if (branchItem != null && branchItem.IsCurrentItemOrBelowFrontFaceColorChanged == false && !parentIsSelected)
                    {
                        bubblingEntity = item.GetExchangeEntity();
                        return bubblingEntity != IntPtr.Zero;
                    }
                }
            }

            // The monitor string starts null and is passed by reference, so the value this call
            // leaves in it is the one passed on to SetEntityMatrix below.
            Hoops.GetSpecularColorAspectEntity(item.GetExchangeEntity(), ref specularColorEntity, ref specularColorMonitor);

            // Color is applied to the specular aspect entity, not to the item's exchange entity.
            bool bubblingUpFlag = item.SetEntityColor(specularColorEntity, parentHasOptions);

            // The flip matrix comes from the item and is set on the same aspect entity that was
            // just colored. That entity is the one returned through bubblingEntity.
            lin.Primitives.Matrix4x4D flipMatrix = Graphics3DModel.GetFlipMatrix(item);

            Hoops.SetEntityMatrix(specularColorEntity, flipMatrix, ref specularColorMonitor);

            bubblingEntity = specularColorEntity;

            return bubblingEntity != IntPtr.Zero;
        }
    }
}
