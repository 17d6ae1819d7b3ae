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

            CADModelItemModels = new List<CADModelItemModel>();
            Graphics3DViews = new Graphics3DView[MaxNumberOfGraphicsViews];
            IncludeKeys = new HPS.IncludeKey[MaxNumberOfGraphicsViews];
            ViewConditionalExpressions = new HPS.ConditionalExpression[MaxNumberOfGraphicsViews];
            Scene = new SceneItemModel(this);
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
            _externalMetadataAssemblyData = externalMetadataAssemblyDataByID;
            CreateViewRepresentation = createViewRepresentation;
            IsPellenixLegacyFile = isPellenixLegacyFile;

            InitializeDataFromLocalSettings();
            events?.Subscribe(this);
        }

        /// <summary>The 3D display options the document was opened with (its defaults).</summary>
        private readonly Visualization3DOptions _defaultVisualizationOptions;

        /// <summary>Whether the importer makes a view of each representation of the model.</summary>
        public bool CreateViewRepresentation { get; private set; }
    }
}
