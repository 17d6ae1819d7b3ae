/*
 * Drives the wall-thickness analysis window. It exposes the model's threshold range and refinement
 * level, runs the analysis on the current parts, and opens a results dialog for the outcome.
 * Analyze chooses between a full recomputation and a cheaper recolor. It compares the chosen parts
 * with those of the previous run and checks a dirty flag that RefinementLevel and Reset set. The
 * window captured in OnViewLoaded is used to place the color bar beside it. Activation links the
 * model back to this view model, and closing without a created user view resets the analysis.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using Caliburn.Micro;
using SpinFire.Common.Interfaces;
using SpinFire.Common.Managers;
using SpinFire.Common.Messages;
using SpinFire.Common.Utilities;
using SpinFire.Graphics;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Analysis;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Views;
using SpinFire.Graphics.Models.Views.Serialization;
using SpinFire.Graphics.Utilities;
using SpinFire.UI.Graphics.Canvases;

namespace SpinFire.Viewer.ViewModels.Analysis
{
    public class WallThicknessAnalysisViewModel : ColorBarAnalysisViewModel, IHandle<UpdateLanguageMessage>, IWallThicknessAnalysisViewModel
    {
        #region Private Fields

        private readonly WallThicknessAnalysisModel _wallThicknessAnalysisModel;
        /// <summary>
        /// A dirty flag that forces the next Analyze onto the full path. It is true at
        /// construction, set by RefinementLevel and Reset, and cleared only after an uncancelled
        /// run.
        /// </summary>
        private bool _isAssembliesSelectionChanged;
        /// <summary>
        /// The parts used by the previous Analyze. It starts empty and is compared as a set, so
        /// order and duplicates do not matter.
        /// </summary>
        private HashSet<AssemblyItemModel> _selectedItems;
        /// <summary>
        /// Set in OnViewLoaded only when the view is a Window.
        /// </summary>
        private Window _window;

        #endregion

        #region Public Fields

        public float MinValue
        {
            get => _wallThicknessAnalysisModel.MinValue;
            set
            {
                // Changes within 1e-9 are ignored. A minimum above the current maximum is clamped
                // to it: with a max of 5, an input of 7 stores 5, and the notification makes the
                // control read back 5.
                if (!Math3DUtilities.Equal(_wallThicknessAnalysisModel.MinValue, value, 1e-9f))
                {
                    _wallThicknessAnalysisModel.MinValue = Math3DUtilities.LessOrEqual(value, _wallThicknessAnalysisModel.MaxValue) ? value : _wallThicknessAnalysisModel.MaxValue;
                    NotifyOfPropertyChange(() => MinValue);
                    NotifyOfPropertyChange(() => ResetEnabled);
                }
            }
        }

        public float MaxValue
        {
            get => _wallThicknessAnalysisModel.MaxValue;
            set
            {
                if (!Math3DUtilities.Equal(_wallThicknessAnalysisModel.MaxValue, value, 1e-9f))
                {
                    // Unlike MinValue, the maximum is not clamped against the minimum.
                    _wallThicknessAnalysisModel.MaxValue = value;
                    NotifyOfPropertyChange(() => MaxValue);
                    NotifyOfPropertyChange(() => ResetEnabled);
                }
            }
        }

        public float MinResult => _wallThicknessAnalysisModel.MinResult;
        public float MaxResult => _wallThicknessAnalysisModel.MaxResult;

        public int RefinementLevel
        {
            get { return _wallThicknessAnalysisModel.RefinementLevel; }
            set
            {
                // Any assignment, even of the same level, marks the selection dirty, so the next
                // Analyze recomputes instead of recoloring.
                _wallThicknessAnalysisModel.RefinementLevel = value;
                _isAssembliesSelectionChanged = true;
                NotifyOfPropertyChange(() => RefinementLevel);
                NotifyOfPropertyChange(() => ResetEnabled);
            }
        }

        #endregion
        #region Calculation

        public async void Analyze()
        {
            // The stopwatch times the whole run for the telemetry event at the end. Any open
            // results dialog is closed first so an older result is not left showing.
            var sw = new Stopwatch();
            sw.Start();
            _document3DBrowserViewModel.Browser3DAssemblyViewModel.CloseAnalysisResultsDialog();

            String displayName = Application.Current.TryFindResource("WallThicknessAnalysis").ToString();
            CancellationTokenSource source = new CancellationTokenSource();
            // With AllParts, the candidate set is the scene's top-level children. Otherwise it is
            // the selection box's items.
            HashSet<AssemblyItemModel> newSelectedItems = SelectionBoxViewModel.CurrentSelectionType == Markups.SelectionMode.AllParts ? new HashSet<AssemblyItemModel>(_interactive3DCanvas.Graphics3DModel.Scene.Children) :
                new HashSet<AssemblyItemModel>(SelectionBoxViewModel.SelectedItems);

            // Once dirty, the flag stays set. Otherwise it turns dirty only if the set differs
            // from the last run: {A,B} followed by {B,A} stays clean, while {A} followed by {A,C}
            // becomes dirty.
            if (!_isAssembliesSelectionChanged)
            {
                _isAssembliesSelectionChanged = !_selectedItems.SetEquals(newSelectedItems);
            }

            _selectedItems = new HashSet<AssemblyItemModel>(newSelectedItems);

            if (_isAssembliesSelectionChanged)
            {
                // Full path: the geometry is reset, then the busy-indicator task analyzes either
                // everything or only the selection. The view selected at that moment is recorded
                // as _originatingView.
                _wallThicknessAnalysisModel.ResetGeometry();
                await TaskUtilities.ExecuteWithBusyIndicatorAsync(_events,
                () =>
                {
                    if (SelectionBoxViewModel.CurrentSelectionType == Markups.SelectionMode.AllParts)
                    {
                        // LoadSurfaces is waited on synchronously inside the delegate, so the
                        // analysis starts only after the surfaces are loaded.
                        _wallThicknessAnalysisModel.LoadSurfaces().GetAwaiter().GetResult();
                        _wallThicknessAnalysisModel.Analyze(source.Token);
                    }
                    else
                    {
                        _wallThicknessAnalysisModel.Analyze(SelectionBoxViewModel.SelectedItems, source.Token);
                    }
                    _originatingView = _interactive3DCanvas.Graphics3DModel.SelectedGraphics3DView;
                }, displayName, false, source, true);
            }
            else
            {
                // Same parts and settings: the existing result is only recolored with the current
                // thresholds. The call passes whether a user view was already created.
                await TaskUtilities.ExecuteWithBusyIndicatorAsync(_events,
                  () =>
                  {
                      _events.PublishOnUIThread(new ProcessingStartedMessage(displayName, false, source.Cancel));
                      _wallThicknessAnalysisModel.Recolor(_userViewCreated, source.Token);
                  },
                  displayName, false, source, true);
            }

            // The min and max results are re-read even when the run was cancelled.
            NotifyOfPropertyChange(() => MinResult);
            NotifyOfPropertyChange(() => MaxResult);

            // Only an uncancelled run clears the selection, enables user-view creation and marks
            // the parts clean. A cancelled full run therefore stays dirty and recomputes next
            // time.
            if (!source.IsCancellationRequested)
            {
                _document3DBrowserViewModel.Browser3DAssemblyViewModel.SelectionModel.ClearSelection();
                SelectionBoxViewModel.Clear();
                CreateUserViewEnabled = true;
                _isAssembliesSelectionChanged = false;

                // The results dialog opens only when the selected view holds analysis geometry
                // backed by a wall-thickness graphics model. Its color bar copies the model's
                // current range.
                if (_interactive3DCanvas.Graphics3DModel.SelectedGraphics3DView.GeometryData as AnalysisGeometryData is { IAnalysisGraphicsModel: WallThicknessAnalysisGraphicsModel wallThicknessAnalysisGraphicsModel })
                {
                    wallThicknessAnalysisGraphicsModel.AnalysisUserViewData = new AnalysisUserViewData
                    {
                        ColorBar = new ColorBarAnalysisData(_wallThicknessAnalysisModel)
                    };

                    // The color bar goes to the window's right edge, a quarter of its height down.
                    // A window at Left 100, width 300, Top 50, height 400 gives (400, 150).
                    wallThicknessAnalysisGraphicsModel.AnalysisUserViewData.ColorBar.WindowLeft = _window.Left + _window.ActualWidth;
                    wallThicknessAnalysisGraphicsModel.AnalysisUserViewData.ColorBar.WindowTop = _window.Top + _window.ActualHeight / 4;

                    _document3DBrowserViewModel.Browser3DAssemblyViewModel.OpenWallThicknessAnalysisResultsDialog(wallThicknessAnalysisGraphicsModel);
                }
            }
            NotifyOfPropertyChange(() => ResetEnabled);

            // Telemetry records the elapsed milliseconds whether or not the run was cancelled.
            TelemetryManager.TrackEvent(TelemetryManager.AnalysisTool, _interactive3DCanvas.Graphics3DModel.TelemetryId, new Dictionary<string, string> { { TelemetryManager.Type, TelemetryManager.WallThickness } }, new Dictionary<string, double> { { TelemetryManager.Timing, sw.ElapsedMilliseconds } });
        }

        #endregion

        #region Public Methods
        #region IScreenRequirements Members

        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);

            if (view is Window analysisWindow)
            {
                _window = analysisWindow;
            }
        }

        protected override void OnActivate()
        {
            base.OnActivate();
            // The back-reference set here is cleared again when the window closes in OnDeactivate.
            _wallThicknessAnalysisModel.WallThicknessAnalysisViewModel = this;
            _wallThicknessAnalysisModel.InitializeBoundingBox();
        }

        protected override void OnDeactivate(bool close)
        {
            // Only a real close detaches, not a mere deactivation. If no user view was created
            // from the result, the analysis is reset first.
            if (close)
            {
                if (!_userViewCreated)
                {
                    Reset();
                }
                _wallThicknessAnalysisModel.WallThicknessAnalysisViewModel = null;
                SelectionBoxViewModel.Clear();
            }
            base.OnDeactivate(close);
        }

        #endregion

        #region OpenWallThicknessAnalysisDialog

        public static void OpenWallThicknessAnalysisDialog(IWindowManager windowManager, IEventAggregator events, Document3DBrowserViewModel document3DBrowserViewModel)
        {
            // This constructor overload takes the analysis model from the document's canvas. The
            // title comes from the "WallThicknessAnalysis" resource.
            windowManager.ShowWindow(new WallThicknessAnalysisViewModel(events, document3DBrowserViewModel)
            {
                DisplayName = Application.Current.TryFindResource("WallThicknessAnalysis").ToString()
            });
        }

        #endregion

        #region Reset

        public void Reset()
        {
            // Closes any results dialog, disables user-view creation and marks the parts dirty so
            // the next Analyze recomputes. The model reset is skipped once the canvas is disposed.
            _document3DBrowserViewModel.Browser3DAssemblyViewModel.CloseAnalysisResultsDialog();
            CreateUserViewEnabled = false;
            if (!_interactive3DCanvas.Disposed)
            {
                _wallThicknessAnalysisModel.Reset();
            }
            _isAssembliesSelectionChanged = true;
            _userViewCreated = false;

            // Re-raises every bound value so the controls show what the model now holds after its
            // reset.
            NotifyOfPropertyChange(() => MaxValue);
            NotifyOfPropertyChange(() => MinValue);
            NotifyOfPropertyChange(() => ResetEnabled);
            NotifyOfPropertyChange(() => MaxResult);
            NotifyOfPropertyChange(() => MinResult);
        }

        #endregion
        #region OnKeyDown

        /// <summary>
        /// Escape is routed to Cancel. The method is virtual, so derived windows can change the key
        /// handling.
        /// </summary>
        public virtual void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Cancel();
            }
        }

        /// <summary>
        /// These let other code refresh the bindings after the model's values change without
        /// passing through the setters above.
        /// </summary>
        public void NotifyOfMinValueChanged()
        {
            NotifyOfPropertyChange(() => MinValue);
        }

        public void NotifyOfMaxValueChanged()
        {
            NotifyOfPropertyChange(() => MaxValue);
        }

        public void NotifyOfRefinementLevelChanged()
        {
            NotifyOfPropertyChange(() => RefinementLevel);
        }

        /// <summary>
        /// After a language change, the localized title, the assembly item state and the selection
        /// box's name are refreshed.
        /// </summary>
        public void Handle(UpdateLanguageMessage message)
        {
            DisplayName = Application.Current.TryFindResource("WallThicknessAnalysis").ToString();
            UpdateInvisibleStateForAssemblyItem(null, null);
            SelectionBoxViewModel.NotifyOfPropertyChange(() => SelectionBoxViewModel.Name);
        }
        #endregion
        #endregion

        #region Protected Methods

        #region Construction

        public WallThicknessAnalysisViewModel(IEventAggregator events, Document3DBrowserViewModel document3DBrowserViewModel,
            WallThicknessAnalysisModel wallThicknessAnalysisModel) :
        base(events, document3DBrowserViewModel, wallThicknessAnalysisModel)
        {
            // Starts dirty with an empty previous selection, so the first Analyze always takes the
            // full path. Subscribing is what delivers UpdateLanguageMessage to Handle.
            _isAssembliesSelectionChanged = true;
            _selectedItems = new HashSet<AssemblyItemModel>();
            _wallThicknessAnalysisModel = wallThicknessAnalysisModel;
            _events.Subscribe(this);
        }

        /// <summary>
        /// Resolves the analysis model from the document's canvas graphics model and delegates to
        /// the main constructor.
        /// </summary>
        public WallThicknessAnalysisViewModel(IEventAggregator events,
            Document3DBrowserViewModel document3DBrowserViewModel) :
        this(events, document3DBrowserViewModel,
            document3DBrowserViewModel.Document3DViewModel.Interactive3DCanvas.Graphics3DModel.WallThicknessAnalysisModel)
        {
        }

        #endregion
        #endregion
    }
}
