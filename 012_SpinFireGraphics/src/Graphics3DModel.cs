/*
 * Holds the state of a 3D graphics model: fields for import, layouts, views, selection and
 * highlighting, analysis caches, export settings and subassembly loading, plus the properties
 * built on them. Several properties are computed on read: WorldWidth measures the scene bounds
 * once and caches the result, State prefers a Modified merged state over the base state, and
 * ActiveLayout and LayoutSegmentKey follow the selected layout. The edge and point color setters
 * push a changed value to the style manager before storing it, and do nothing when the value is
 * unchanged. The class is registered as an UpdateLanguageMessage handler through Caliburn.Micro's
 * IHandle.
 */
using Caliburn.Micro;

using SpinFire.Common.Messages;
using SpinFire.Common.Utilities;
using SpinFire.Common.ViewModels;
using SpinFire.Controls.TreeListView;
using SpinFire.Graphics.Collections.Generic;
using SpinFire.Graphics.EventArguments;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Layouts;
using SpinFire.Graphics.Models.Analysis;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Assembly.Serialization;
using SpinFire.Graphics.Models.Features;
using SpinFire.Graphics.Models.Options;
using SpinFire.Graphics.Models.Packing3D;
using SpinFire.Graphics.Models.Sectioning;
using SpinFire.Graphics.Models.Views;
using SpinFire.Graphics.Models.Views.AssemblyItemStates;
using SpinFire.Graphics.Models.Views.Serialization;
using SpinFire.IO.Data.Layouts;
using SpinFire.IO.Options.Export;
using SpinFire.IO.Options.Import;
using SpinFire.IO.Options.Visualization;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reactive;
using System.Reactive.Subjects;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media;

namespace SpinFire.Graphics
{
    public partial class Graphics3DModel : GraphicsModel,
        IHandle<UpdateLanguageMessage>
    {
        #region Fields

        /// <summary>
        /// A raw unsigned value is cast to HPS.Component.ComponentType, so the constant can be
        /// compared directly with component types.
        /// </summary>
        private const HPS.Component.ComponentType ExchangeImportGeometryType = (HPS.Component.ComponentType)0x3007u;
        /// <summary>
        /// Each nameof constant's string equals its own identifier, so renaming one of these
        /// constants also changes the string it holds.
        /// </summary>
        private const string ExchangeRIBRepModel = nameof(ExchangeRIBRepModel);
        private const string ExchangeRIPolyBRepModel = nameof(ExchangeRIPolyBRepModel);
        private const string ExchangeRISet = nameof(ExchangeRISet);
        private const string ExchangeRIPolyWire = nameof(ExchangeRIPolyWire);
        private const string ExchangeTopoFace = nameof(ExchangeTopoFace);
        private const string ExchangeRIPointSet = nameof(ExchangeRIPointSet);
        private const string ExchangeRICurve = nameof(ExchangeRICurve);
        private const string ExchangePartDefinition = nameof(ExchangePartDefinition);
        private const string ExchangeRIPlane = nameof(ExchangeRIPlane);
        private const string ExchangeView = nameof(ExchangeView);
        private const string ExchangeRICoordinateSystem = nameof(ExchangeRICoordinateSystem);

        /// <summary>
        /// These public names are literal strings, so their values do not follow the identifier
        /// names the way the private nameof constants above do.
        /// </summary>
        public const string ExchangeProductOccurrenceName = "ExchangeProductOccurrence";
        public const string ExchangeModelFileName = "ExchangeModelFile";
        public const string FeatureBranchName = "FeatureBranch";
        public const string FeatureName = "Feature";

        /// <summary>
        /// -1 is never a valid array index, so it marks the case where no view index was given.
        /// </summary>
        public const int NotSpecifiedViewIndex = -1;
        public const string HPSStylesName = "styles";
        public const string HPSBordersName = "borders";
        public const string HPSPMIName = "pmi";
        public const string HPSPMIDiffuseStylePrefixName = "pmi_diffuse";
        /// <summary>
        /// An alpha of 1.0 is fully opaque.
        /// </summary>
        public const float DefaultAlpha = 1.0f;

        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Being readonly only fixes this reference; entries can still be added and removed.
        /// </summary>
        private readonly Dictionary<AssemblyItemModel, SegmentStateModel> _assemblyItemStateSegments;
        private readonly IObserver<bool> _applyInitialViewportsSettingsTransactionObserver;
        /// <summary>
        /// The subject is exposed through OnDispose as an IObservable, so outside code can
        /// subscribe but cannot push values.
        /// </summary>
        private readonly Subject<Unit> _onDisposeSubject;
        private readonly Subject<AssemblyItemMoved> _assemblyItemMovementSubject;

        private bool _isMaterialPalettePreviewMouseDown;
        private bool _isMaterialPaletteLeftMouseDown;
        /// <summary>
        /// These version strings are static, so all instances of the model share them.
        /// </summary>
        private static string FBXSdkVersionStr;
        private static string ObjSdkVersionStr;
        private static string STLSdkVersionStr;
        private static string PLYSdkVersionStr;
        private static string OFFSdkVersionStr;
        private static string OpenctmSdkVersionStr;
        private static string indtSdkVersionStr;
        private static string U3DSdkVersionStr;
        private static string DRCSdkVersionStr;
        private static string GLTFSdkVersionStr;
        private static string WRLSdkVersionStr;

        private SpinFire.Graphics.Models.Import.ImportModel _importModel;
        private double _densityValue;
        private bool _isWeightCalculated;
        private bool _isWeightDisplayed;
        private WeightUnitOptionModel.WeightUnit _weightUnit;
        private Color _selectablePointColor;
        private Color _highlightedEdgeColor;
        private Color _selectedEdgeColor;
        private Color _edgeColor;
        private GraphicsLayoutsModel _graphicsLayoutsModel;
        private LayoutType _layoutType;
        private bool _isLayoutLoaded;
        private bool _isLayoutChanging;
        private int _selectedViewIndex;
        private WidgetLocation _axisTriadLocation;
        private WidgetLocation _navigationCubeLocation;
        private string _sourceFileName;
        private string _sourceFilePath;
        /// <summary>The folder the model was read from; missing parts are looked for there first.</summary>
        private string _modelFolder;
        /// <summary>The folder the user last browsed to for a missing file.</summary>
        private string _lastBrowsedFolder;
        /// <summary>How many DisableHighlighting calls are not yet matched by EnableHighlighting.</summary>
        private int _highlightingDisabledCount;
        private List<CancellationTokenSource> _cancellationTokenSources;
        private List<Task> _runningTasks;
        private List<AssemblyItemModel> _pendingAssemblyItems;
        private DraftAngleAnalysisModel _draftAngleAnalysisModel;
        private WallThicknessAnalysisModel _wallThicknessAnalysisModel;
        private CurvatureAnalysisModel _curvatureAnalysisModel;
        /// <summary>
        /// Two levels of lookup: the segment key picks an inner map, and that map gives the name
        /// stored for each key in the segment.
        /// </summary>
        private Dictionary<HPS.SegmentKey, Dictionary<HPS.Key, string>> _keyNamesBySegment;
        private Dictionary<string, Packing3DModel.ReferencePart[]> _referencePartsByName;
        private HPS.Exchange.CADModel _cadModel;
        private RegisterChangesUtilities.State _mergedStates;
        /// <summary>
        /// Null means the width has not been computed yet; the WorldWidth getter fills it in.
        /// </summary>
        private float? _worldWidth;
        private Visualization3DOptions _visualization3DOptions;
        private HPS.HighlightOptionsKit _selectionHighlightOptions;
        private HPS.HighlightOptionsKit _preselectionHighlightOptions;
        private HPS.HighlightOptionsKit _hiddenHighlightOptions;
        private bool _isPreselectionEnabled;
        private HPS.SegmentKey _overlaySegmentKey;
        /// <summary>
        /// Starting with an empty array means code reading the axis line keys never sees null
        /// before any lines exist.
        /// </summary>
        private HPS.LineKey[] _axisLineKeys = Array.Empty<HPS.LineKey>();
        private HPS.Point _lastPickPoint;
        /// <summary>
        /// This flag records whether _lastPickPoint holds a pick point, so the point field is not
        /// read on its own.
        /// </summary>
        private bool _hasLastPickPoint;
        private HPS.IncludeKey _overlayIncludeKey;
        /// <summary>
        /// Readonly, so it is set during construction and then only read, through
        /// DefaultRenderMode.
        /// </summary>
        private readonly SpinFire.IO.Options.Visualization.RenderMode _defaultRenderMode;
        private List<MaterialViewModel> _materialsInDrawings;
        private MaterialViewModel _selectedMaterial;
        private readonly Dictionary<AssemblyItemModel, MaterialViewModel> _materialsByAssemblyItem;
        private AngleProjection _angleProjection;
        private CameraProjection _cameraProjection;
        private Color _backgroundTopColor;
        private Color _backgroundBottomColor;
        private bool _useGradientBackground;
        private SelectionModeOptionModel.SelectionMode _selectionMode;
        private ConstructionAndReferences _constructionAndReferences;
        private bool _showConstructionAndReferences;
        public HPS.SegmentKey CrossCursorSegmentKey;
        public HPS.SegmentKey DiagonalCursorSegmentKey;
        private bool _areConditionsApplied;
        private HPS.IncludeKey[] _conditionalIncludeKeys;
        private HPS.ConditionalExpression[] _conditionalExpressions;
        private bool _isConditionalIncludeEnabled;
        /// <summary>
        /// A concurrent set, so hidden keys can be added and removed from more than one thread.
        /// </summary>
        private ConcurrentHashSet<HPS.Key> _hiddenKeys;
        private Dictionary<Guid, SolidItemModel> _solidItemModelsById;
        private Dictionary<Guid, OpenShellItemModel> _openShellItemModelsById;
        private Dictionary<Guid, SetItemModel> _setItemModelsById;
        private PRCBRepCompression _prcBRepCompression;
        private bool _prcCompressTessellation;
        private bool _prcRemoveBRep;
        private bool _prcRemoveAttributes;
        private bool _exportPmi;
        private bool _exportViews;
        private bool _exportAnnotations;
        private bool _exportHiddenObjects;
        private uint _exportVersion;
        private bool _useExportTolerance;
        private uint _exportTolerance;
        private bool _isExporting;
        private int _exportProgress;
        private List<SubassemblyItemModel> _loadedSubassemblies;
        private bool _isLoadingSubassemblies;
        private bool _isUnloadingSubassemblies;
        private bool _isRestoringState;
        private LayoutsData _layoutsData;
        private Graphics3DViewsData _graphics3DViewsData;
        private int _layoutsDataVersion;
        private Dictionary<string, List<SubassemblyItemModel>> _cachedConstructionAndReferenceSearchDictionariesByFilterMode;
        private Dictionary<string, HashSet<AssemblyItemModel>> _cachedAncestorConstructionAndReferencesByIdentifierKeyString;
        /// <summary>
        /// A public mutable field that starts as an empty set, so callers can add to it without a
        /// null check.
        /// </summary>
        public HashSet<AssemblyItemModel> Packing3DHiddenAssemblyItemModels = new HashSet<AssemblyItemModel>();
        private bool? _hasPmi;
        private bool _isPmiLoaded;
        private bool _isModelCompareActive;
        private Dictionary<string, ModelCompareModel> _cachedModelCompareModels;
        private IModelCompareViewModel _modelCompareViewModel;
        private IModelCompareResultsViewModel _modelCompareResultsViewModel;
        private IColorBarAnalysisViewModel _colorBarAnalysisViewModel;
        private IAnalysisResultsViewModel _analysisResultsViewModel;
        private IPacking3DViewModel _packing3DViewModel;
        private IPackingResultsViewModel _packingResultsViewModel;
        private Dictionary<string, PackingPartSelectionBoxModel.PartSelectionBox[]> _cachedPackingSelectionBoxes;
        private Dictionary<string, DraftAngleAnalysisGraphicsModel> _cachedDraftAngleAnalysisGraphicsModels;
        private Dictionary<string, WallThicknessAnalysisGraphicsModel> _cachedWallThicknessAnalysisGraphicsModels;
        private Dictionary<string, CurvatureAnalysisGraphicsModel> _cachedCurvatureAnalysisGraphicsModels;
        private Dictionary<string, ExternalMetadataAssemblyData> _externalMetadataAssemblyData;
        private bool _isExternalMetadataLoaded;
        /// <summary>
        /// Readonly, so this flag is fixed once construction finishes.
        /// </summary>
        private readonly bool _isXDocument;
        private float _alpha;
        private EventBuffer<ChildEventArgs<AssemblyItemModel>> _assemblyItemChildrenEventBuffer;
        /// <summary>
        /// A jagged array: each inner array is a separate AssemblyItemModel array, and the inner
        /// arrays can differ in length.
        /// </summary>
        public AssemblyItemModel[][] CachedAssemblyItemStatesByAssemblyItemModelKeys;
        private HPS.SegmentKey _temporarySegmentKey;

        #endregion

        #region Events

        public event EventHandler<AssemblyItemModel> UpdateInvisibleStateForAssemblyItem;

        public event EventHandler<SubassemblyEventArgs> SubassemblyLoaded;

        public event EventHandler<SubassemblyEventArgs> SubassemblyUnloading;

        #endregion Events

        #region Properties

        /// <summary>
        /// Unlike ActiveLayout, this reads the layout without null-conditional access, so a layout
        /// must be selected whenever this key is read.
        /// </summary>
        protected override HPS.SegmentKey LayoutSegmentKey => ActiveLayout.HPSLayout.GetSegmentKey();
        /// <summary>
        /// Only this class can change this flag; other code can only read it.
        /// </summary>
        internal bool AreAttachedCADModelReadyToDraw { get; private set; }

        public HandledEventHandler UpdateGraphicsViewHandler { get; set; }

        public static string FeaturesTranslation { get; private set; }

        public static string FeatureGroupTranslation { get; private set; }

        public static string FeatureTranslation { get; private set; }

        /// <summary>
        /// View selection is allowed unless a caller sets this to false.
        /// </summary>
        public bool IsViewSelectionAllowed { get; set; } = true;

        public Caliburn.Micro.BindableCollection<SpinFire.Common.ViewModels.Packing3DContainerViewModel> Containers { get; internal set; }

        /// <summary>
        /// OfType keeps only CoordinateSystemModel instances, so null entries and other markup
        /// types are skipped.
        /// </summary>
        public IEnumerable<SpinFire.Graphics.Models.Markups.CoordinateSystemModel> CoordinateSystemModels => MarkupsModel.CoordinateSystemsModel.MarkupModels.OfType<SpinFire.Graphics.Models.Markups.CoordinateSystemModel>();

        public Packing3DContainerViewModel Selected3DPackingContainer { get; set; }

        public FeatureTreeGroupModel FeatureTreeGroupModel { get; protected set; }

        /// <summary>
        /// The width is computed at most once. On later reads the cached value is returned, even if
        /// the scene changes.
        /// </summary>
        public System.Nullable<float> WorldWidth
        {
            get
            {
                // Returns null while the scene has no children and nothing is cached yet, so
                // callers must handle a missing width.
                if (!_worldWidth.HasValue && this.Scene.Children.Count > 0)
                {
                    HPS.Point[] visibleMinMax = SpinFire.Graphics.Utilities.BoundingBoxUtilities.InitializeAxisAlignedBoundingBox();
                    bool anyVisibleBounds;

                    // The scene's own bounds are tried first. Only when GetBounds returns false is
                    // its axis-aligned bounding box folded into the initial box.
                    if (!this.Scene.GetBounds(ref visibleMinMax, null))
                    {
                        SpinFire.Graphics.Utilities.BoundingBoxUtilities.AccumulateAxisAlignedBoundingBox(this.Scene.GetAxisAlignedBoundingBox(out anyVisibleBounds), ref visibleMinMax);
                    }

                    // The width is the length of the box diagonal. For example, corners (0,0,0)
                    // and (3,4,0) give a length of 5, and swapping the two corners gives the same
                    // result.
                    _worldWidth = (visibleMinMax[0] - visibleMinMax[1]).Length();
                }
                return _worldWidth;
            }
        }

        public IObservable<bool> ApplyInitialViewportsSettingsTransaction { get; }

        /// <summary>
        /// True as soon as one view has its explosion expanded; an empty view array gives false.
        /// </summary>
        public bool IsPackingDataDisplayed => Graphics3DViews.Any(gv => gv.IsExplosionExpanded);

        public bool AreGraphicsInitializing { get; set; }

        public bool IsAttachingCADModel { get; private set; }

        public IObservable<Unit> OnDispose => _onDisposeSubject;

        public IObservable<AssemblyItemMoved> AssemblyItemMovedObservable => _assemblyItemMovementSubject;

        /// <summary>
        /// A Modified merged state takes priority; any other merged state defers to the base class
        /// state.
        /// </summary>
        public override RegisterChangesUtilities.State State => _mergedStates == RegisterChangesUtilities.State.Modified ? _mergedStates : base.State;

        public List<CADModelItemModel> CADModelItemModels { get; private set; }

        public Graphics3DView[] Graphics3DViews { get; private set; }

        /// <summary>
        /// Array covariance lets the Graphics3DView array be returned as GraphicsView[], but
        /// storing a non-3D view into it through this property throws ArrayTypeMismatchException.
        /// </summary>
        public override GraphicsView[] GraphicsViews => Graphics3DViews;

        public bool AnimateTransitions { get; set; }

        public SpinFire.IO.Options.Visualization.RenderMode DefaultRenderMode { get { return _defaultRenderMode; }}

        /// <summary>
        /// Null when there is no layouts model or no layout is selected.
        /// </summary>
        public SpinFire.Graphics.Layouts.Layout ActiveLayout => _graphicsLayoutsModel?.SelectedLayout;
        
        public SectionCutModel SectionCutModel { get; private set; }

        public List<SectionProfileModel> SectionProfileModels { get; private set; }

        public IInteractive3DCanvas Interactive3DCanvas { get; set; }

        public Graphics3DView SelectedGraphics3DView { get; private set; }

        public SpinFire.Graphics.Models.Import.ImportModel ImportModel
        {
            get { return this._importModel; }
            // The setter is private, so only this class can replace the import model. Each
            // assignment also reinitializes the component.
            private set 
            {
                // The field is assigned before InitializeComponent runs, so the getter already
                // returns the new model during initialization.
                _importModel = value;
                InitializeComponent(_importModel);
            }
        }

        public override GraphicsView SelectedGraphicsView => SelectedGraphics3DView;

        public SceneItemModel Scene { get; private set; }

        public Views3DModel Views3DModel { get; private set; }

        public SpinFire.Graphics.Models.Annotations.SceneItemModel AnnotationSceneItemModel { get; private set; }

        /// <summary>
        /// Null-conditional access returns null when the markups model or its coordinate systems
        /// model is missing.
        /// </summary>
        public SpinFire.Graphics.Models.Markups.CoordinateSystemModel ActiveCoordinateSystem => MarkupsModel?.CoordinateSystemsModel?.ActiveCoordinateSystem;

        /// <summary>
        /// Returns the default matrix when no coordinate system is active; otherwise the matrix is
        /// built from the active system's modelling elements. Unlike ActiveCoordinateSystem,
        /// MarkupsModel must not be null here.
        /// </summary>
        public HPS.MatrixKit ActiveCoordinateSystemMatrix
        {
            get
            {
                if(MarkupsModel.CoordinateSystemsModel.ActiveCoordinateSystem == null)
                    return HPS.MatrixKit.GetDefault();
                else
                    return new HPS.MatrixKit(MarkupsModel.CoordinateSystemsModel.ActiveCoordinateSystem.GetModellingMatrixElements());
            }
        }

        public override Color SelectablePointColor
        {
            get { return _selectablePointColor; }
            // Both the section cut geometry style and the selectable point color are updated from
            // this one value.
            set 
            {
                if (_selectablePointColor != value)
                {
                    _styleManager.UpdateColor(SpinFire.Graphics.Managers.StyleManager.Style.SectionCutGeometry, value);
                    _styleManager.UpdateSelectablePointColor(value);
                    // The field is written after both style updates. If an update throws, the old
                    // value stays in place, so setting the same color again retries the update.
                    _selectablePointColor = value;
                }
            }
        }

        public Color HighlightedEdgeColor
        {
            get { return _highlightedEdgeColor; }
            // Passes true as the last UpdateActors argument; SelectedEdgeColor passes false for
            // its style.
            set 
            {
                if (_highlightedEdgeColor != value)
                {
                    _styleManager.UpdateActors(SpinFire.Graphics.Managers.StyleManager.Style.HighlightedEdge, value, true);
                    // As with the other color setters, the field is stored only after the style
                    // manager accepts the new color.
                    _highlightedEdgeColor = value;
                }
            }
        }

        public Color SelectedEdgeColor
        {
            get { return _selectedEdgeColor; }
            // An unchanged color skips the style manager call entirely.
            set 
            {
                if (_selectedEdgeColor != value)
                {
                    _styleManager.UpdateActors(SpinFire.Graphics.Managers.StyleManager.Style.SelectedEdge, value, false);
                    _selectedEdgeColor = value;
                }
            }
        }

        public Color EdgeColor
        {
            get { return _edgeColor; }
            // Edge color goes through UpdateEdgeColor rather than UpdateActors, which the
            // highlighted and selected edge colors use.
            set 
            {
                if (_edgeColor != value)
                {
                    _styleManager.UpdateEdgeColor(SpinFire.Graphics.Managers.StyleManager.Style.EdgeColor, value);
                    _edgeColor = value;
                }
            }
        }

        #endregion Properties
    }
}
