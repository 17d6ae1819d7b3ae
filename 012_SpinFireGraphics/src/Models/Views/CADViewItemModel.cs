using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using HPS;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Views.Filters;
using SpinFire.Graphics.Models.Views.Serialization;
using SpinFire.IO.Options.Visualization;

namespace SpinFire.Graphics.Models.Views
{
    /// <summary>
    /// the relationship between the view and the assembly is asymmetric; the CAD view has a reference 
    /// to its CAD assembly, but the CAD assembly doesn't know about multiple CAD views: it only has a 
    /// single CAD view associated with it. In this case, the CAD 'view' for the CAD assembly is considered to be the
    /// default CAD view, and therefore the CAD assembly still has an explicit link back to the default CAD view, 
    /// despite this link not being needed for CAD views with a one-to-one association.
    /// </summary>
    public class CADViewItemModel : TransactionViewItemModel, IDisposable
    {
        
        public const string CADViewDefaultName = "CADView";
        private readonly object _lock = new object();
        private CancellationTokenSource _setupStyleStatesCancellationTokenSource;
        
        #region State Tracking
        private bool _disposed;
        #endregion

        #region Properties

        public override ViewType Type => ViewType.CAD;

        public CADSubAssemblyRootItemModel AssemblyItemModel { get; private set; } 

        public CADModelItemModel CADModelItemModel => AssemblyItemModel as CADModelItemModel;

        public Assembly.ViewItemModel AssemblyViewItemModel { get; private set; }
        
        public CADViewPartGroupModel Parent { get; }
        
        public string CaptureName { get; private set; }

        /// <summary>
        /// A blank name falls back to the application resource whose key is CADViewDefaultName.
        /// </summary>
        public override string DisplayName => string.IsNullOrWhiteSpace(base.DisplayName) ? Application.Current.TryFindResource(CADViewDefaultName).ToString() : base.DisplayName;
        
        public string Id { get; private set; }
        
        #endregion

        /// <summary>
        /// Creates a CAD view
        /// </summary>
        /// <param name="viewItemModel">the ViewItemModel that contains this CAD view's data</param>
        /// <param name="graphics3DModel">the graphics 3D model instance</param>
        public CADViewItemModel(Assembly.ViewItemModel viewItemModel, Graphics3DModel graphics3DModel, CADViewPartGroupModel parent) : base(viewItemModel, graphics3DModel)
        {
            AssemblyViewItemModel = viewItemModel;
            CaptureName = viewItemModel.CaptureName;
            Id = viewItemModel.Id;
            // Back link from the assembly's view to this view model, as described in the class
            // summary.
            viewItemModel.CADViewItemModel = this;

            // The assembly link uses the CAD model, while the filters below are built from the
            // root CAD model.
            AssemblyItemModel = viewItemModel.CADModelItemModel;
            Parent = parent;
            CreateFiltersModel(viewItemModel.RootCADModelItemModel);
        }

        /// <summary>
        /// Constructs a new CAD view with the specified parameters
        /// </summary>
        /// <param name="captureName">the capture name to associate with this view item model</param>
        /// <param name="id">a string identifier for this model (set to an empty string to generate a new id)</param>
        /// <param name="viewName">the name for this view</param>
        /// <param name="assemblyItemModel">the assembly item model to associate with this CAD view</param>
        /// <param name="cameraKit">the camera kit to associate with this CAD view</param>
        protected CADViewItemModel(string captureName, string id, string viewName, CADSubAssemblyRootItemModel assemblyItemModel, CameraKit cameraKit) : base(new ViewData(viewName, Graphics3DView.CameraDirection.Default, cameraKit), assemblyItemModel.Graphics3DModel)
        {
            // set the camera that was loaded:
            CaptureName = captureName;
            Id = id;
            AssemblyItemModel = assemblyItemModel;

            // When the view data built from the camera kit has no camera, a default perspective
            // camera is used and CameraProjection is set to match.
            if (ViewData.Camera == null)
            {
                CameraProjection = CameraProjection.Perspective;
                ViewData.Camera = new CameraData(Graphics3DView.GetDefaultCamera());
                ViewData.Camera.Projection = Camera.Projection.Perspective.ToString();
            }
            CreateFiltersModel(assemblyItemModel);
        }

        /// <summary>
        /// Used specifically to setup the default style states 
        /// Used before this view model has been added to the UI to prevent incorrect display and give control to the view model earlier
        /// </summary>
        public override void SetupStartupStyles()
        {
            base.SetupStartupStyles();
            // The flag makes this run once, and it shares that flag with SetupStartupStylesAsync.
            if (!IsViewModelsStartupStylesInitialized)
            {
                CADModelItemModel.SetupStartupStyleStates(AssemblyViewItemModel);
                if (ViewData.Camera == null)
                {
                    var camera = AssemblyViewItemModel.GetCamera();
                    ViewData.Camera = new CameraData(camera);
                    if (ViewData.Camera != null)
                    {
                        camera.ShowProjection(out var projection);
                        // The cast relies on CameraProjection sharing the numeric values of the
                        // HPS projection enum.
                        CameraProjection = (CameraProjection)projection;
                    }
                }
                
                IsViewModelsStartupStylesInitialized = true;
            }
        }
        
        /// <summary>
        /// Performs setup tasks in parallel with the ability to cancel suspended model style setup tasks by using a cancellation token
        /// Those tasks must be cancelled to prevent a time consuming background process from causing issue with other user interactions or behavior 
        /// down the line
        /// </summary>
        /// <param name="cancellationToken">the cancellation token used to specify if the tasks should be cancelled </param>
        public async Task SetupStartupStylesAsync(CancellationToken cancellationToken = default)
        {
            // Any setup already running is cancelled first, so the source stored below belongs to
            // this call.
            CancelCurrentSetup();
            CancellationToken setupToken;
            CancellationTokenSource setupSource;
            lock (_lock)
            {
                if (IsViewModelsStartupStylesInitialized)
                {
                    return;
                }

                // Linking to the caller's token means the setup stops when either that token is
                // cancelled or CancelCurrentSetup cancels this source.
                _setupStyleStatesCancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
                setupSource = _setupStyleStatesCancellationTokenSource;
                // The token is copied out under the lock because the finally block disposes and
                // clears the field while the setup may still be running.
                setupToken = _setupStyleStatesCancellationTokenSource.Token;
            }
            
            try
            {
                setupToken.ThrowIfCancellationRequested();

                base.SetupStartupStyles();

                if (CADModelItemModel != null && AssemblyViewItemModel != null)
                {
                    // If the token is cancelled before the task starts, the delegate never runs
                    // and the await throws OperationCanceledException to the caller.
                    await Task.Run(
                            () =>
                            {
                                // This check covers cancellation between scheduling the task and
                                // the task starting on a pool thread.
                                setupToken.ThrowIfCancellationRequested();
                                CADModelItemModel.SetupStartupStyleStates(AssemblyViewItemModel, null);
                            },
                            setupToken);
                }
                
                // A cancellation that arrives after the background work finished still skips the
                // camera setup and leaves the view uninitialized.
                setupToken.ThrowIfCancellationRequested();

                if (ViewData.Camera == null && AssemblyViewItemModel != null)
                {
                    var camera = AssemblyViewItemModel.GetCamera();
                    ViewData.Camera = new CameraData(camera);
                    if (ViewData.Camera != null && camera != null)
                    {
                        camera.ShowProjection(out var projection);
                        CameraProjection = (CameraProjection)projection;
                    }
                }
                
                // The flag is set only when every step finished, so a cancelled or failed run lets
                // a later call repeat the whole setup.
                IsViewModelsStartupStylesInitialized = true;
            }
            finally
            {
                // The source is released on completion, cancellation and exceptions alike, so
                // CancelCurrentSetup then sees null and returns.
                lock (_lock)
                {
                    setupSource.Dispose();
                    if (ReferenceEquals(_setupStyleStatesCancellationTokenSource, setupSource))
                    {
                        _setupStyleStatesCancellationTokenSource = null;
                    }
                }
            }
        }

        /// <summary>
        /// Cancels any cancellable instance of <see cref="SetupStartupStylesAsync"/> 
        /// </summary>
        public void CancelCurrentSetup()
        {
            lock (_lock)
            {
                try
                {
                    // With no setup running, or one already cancelled, there is nothing to cancel.
                    if (_setupStyleStatesCancellationTokenSource == null || _setupStyleStatesCancellationTokenSource.IsCancellationRequested)
                    {
                        return;
                    }
                    
                    _setupStyleStatesCancellationTokenSource.Cancel();
                }
                catch (ObjectDisposedException)
                {
                    // Ignore any exceptions associated with the cancellation token being disposed
                }
            }
        }
        
        /// <summary>
        /// Creates the FilterModel associated with this CADViewItemModel
        /// </summary>
        /// <param name="cadAssemblyItemModel">The CADAssemblyItemModel to link via the FilterModel</param>
        protected void CreateFiltersModel(CADSubAssemblyRootItemModel cadAssemblyItemModel)
        {
            // Each view gets its own FiltersModel, built on the assembly's shared CAD filters with
            // this view as owner.
            FiltersModel = new FiltersModel(cadAssemblyItemModel.CADFiltersModel, this);
        }
        
        /// <summary>
        /// The finalizer only marks the object disposed; the token source is released only by an
        /// explicit Dispose.
        /// </summary>
        ~CADViewItemModel()
        {
            Dispose(false);
        }
        
        #region IDisposable Support

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }
            
            // The safer methodology is to make sure that only those objects explicitly representing unmanaged resources should be
            // in the disposing = false block. (see MSDN: https://msdn.microsoft.com/en-us/library/b1yfkh5e(v=vs.110).aspx)
            if (disposing)
            {
                // The lock keeps disposal from racing with CancelCurrentSetup or the finally block
                // of a running setup.
                lock (_lock)
                {
                    if (_setupStyleStatesCancellationTokenSource != null)
                    {
                        _setupStyleStatesCancellationTokenSource.Dispose();
                        _setupStyleStatesCancellationTokenSource = null;
                    }
                }
            }

            _disposed = true;
        }
        
        public void Dispose()
        {
            Dispose(true);
            // Dispose(true) has already done everything the finalizer would do.
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
