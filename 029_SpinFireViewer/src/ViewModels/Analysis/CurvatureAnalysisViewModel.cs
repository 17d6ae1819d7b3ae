/*
 * Drives the curvature analysis dialog by wrapping the CurvatureAnalysisModel held by the canvas's
 * Graphics3DModel, which it also passes to the base class. Analyze builds the item set from either
 * every scene child or the selection box. It runs a full analysis only when a reset is pending or
 * that set differs from the last run; otherwise it just recolors the earlier results. Both paths
 * run under a busy indicator with a cancellation token, and afterwards the view model re-notifies
 * the result and range bindings. While the dialog is active the model holds a back reference to
 * this instance, and language messages rebuild the localized names.
 */
using Caliburn.Micro;
using SpinFire.Centro;
using SpinFire.Common.Extensions;
using SpinFire.Common.Managers;
using SpinFire.Common.Messages;
using SpinFire.Common.Utilities;
using SpinFire.Geometry.Algorithms.Curvature;
using SpinFire.Graphics;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Analysis;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Utilities;
using SpinFire.IO;
using SpinFire.IO.Options;
using SpinFire.UI.Graphics.Canvases;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace SpinFire.Viewer.ViewModels.Analysis
{
    public class CurvatureAnalysisViewModel : ColorBarAnalysisViewModel, IHandle<UpdateLanguageMessage>, ICurvatureAnalysisViewModel
    {
        #region Private fields

        private readonly CurvatureAnalysisModel _model;
        /// <summary>
        /// Starts true so the first Analyze always runs a full analysis; only a run that was not
        /// cancelled clears it, and Reset sets it again.
        /// </summary>
        private bool _resetNeeded = true;
        /// <summary>
        /// The item set from the previous Analyze, compared by set equality, so order does not
        /// matter.
        /// </summary>
        private HashSet<AssemblyItemModel> _items;
        private Dictionary<CurvatureType, string> _curvatureNamesByType;

        #endregion

        #region Properties

        public Dictionary<CurvatureType, string> CurvatureNamesByType
        {
            get => _curvatureNamesByType;
            private set => _curvatureNamesByType = value;
        }

        public override bool IsGradientChecked
        {
            get => _model.IsGradient;
            set
            {
                _model.IsGradient = value;
                _model.ResetColorFirstTimeFlags();

                // SolidColoring, GradientColoring and ShowExtendedGradientColoring all derive from
                // this flag, so each is re-notified.
                NotifyOfPropertyChange(() => IsGradientChecked);
                NotifyOfPropertyChange(() => SolidColoring);
                NotifyOfPropertyChange(() => GradientColoring);
                NotifyOfPropertyChange(() => ShowExtendedGradientColoring);
            }
        }

        public override bool GradientColoring => IsGradientChecked;

        /// <summary>
        /// True only in gradient mode when either bound's magnitude exceeds 10000; for example, Min
        /// -15000 with Max 20 shows it, while -9000 and 9000 do not.
        /// </summary>
        public bool ShowExtendedGradientColoring => 
            GradientColoring && 
            (Math.Abs(MinValue) > 10000f || 
            Math.Abs(MaxValue) > 10000f);

        public override Brush LowerBrushColor
        {
            get
            {
                // For Gaussian curvature the lower swatch shows the middle color, consistent with
                // IsLowerColorVisible hiding it; the setter casts to SolidColorBrush, so any other
                // brush type throws.
                if (SelectedCurvature == CurvatureType.Gaussian)
                {
                    return new SolidColorBrush(MiddleColor);
                }
                return new SolidColorBrush(LowerColor);
            }
            set
            {
                var brush = (SolidColorBrush)value;
                LowerColor = brush.Color;
                NotifyOfPropertyChange(() => LowerBrushColor);
            }
        }

        public CurvatureType SelectedCurvature
        {
            get => _model.SelectedCurvatureType;
            set
            {
                // Assigning the same type does nothing; a change re-evaluates IsLowerColorVisible,
                // which depends on the type being Gaussian.
                if (_model.SelectedCurvatureType != value)
                {
                    _model.SelectedCurvatureType = value;

                    NotifyOfPropertyChange(() => IsLowerColorVisible);
                }
            }
        }

        public float MinValue
        {
            get => (float)_model.MinValue;
            set
            {
                if (!Math3DUtilities.Equal(_model.MinValue, value))
                {
                    // Clamped to the current maximum: with MaxValue 5, setting 8 stores 5 and
                    // setting 3 stores 3. The equality test above compares the requested value,
                    // not the clamped one.
                    _model.MinValue = Math3DUtilities.LessOrEqual(value, _model.MaxValue) ? value : _model.MaxValue;
                    NotifyOfPropertyChange(() => MinValue);
                    NotifyOfPropertyChange(() => ShowExtendedGradientColoring);
                }
            }
        }

        public float MaxValue
        {
            get => (float)_model.MaxValue;
            set
            {
                if (!Math3DUtilities.Equal(_model.MaxValue, value))
                {
                    // Unlike MinValue, the maximum is stored without checking it against the
                    // minimum.
                    _model.MaxValue = value;
                    NotifyOfPropertyChange(() => MaxValue);
                    NotifyOfPropertyChange(() => ShowExtendedGradientColoring);
                }
            }
        }

        public double MinResult => _model.MinResult;

        public double MaxResult => _model.MaxResult;

        public bool IsLowerColorVisible => SelectedCurvature != CurvatureType.Gaussian;

        #endregion

        #region Private methods

        /// <summary>
        /// Returns the curvature name for the specified type
        /// </summary>
        /// <param name="type">The curvature type to get the name of</param>
        /// <returns>The name of the curvature</returns>
        private static string GetCurvatureName(CurvatureType type)
        {
            // The enum member name is the resource key; a missing resource makes ToString throw on
            // null.
            return Application.Current.TryFindResource(type.ToString()).ToString();
        }

        /// <summary>
        /// Gets the dictionary of all curvature names
        /// </summary>
        private void InitializeCurvatureNames()
        {
            // Builds a new dictionary on every call, so a language change replaces the bound
            // object with one entry per enum value.
            CurvatureNamesByType = new Dictionary<CurvatureType, string>();

            foreach (CurvatureType value in Enum.GetValues(typeof(CurvatureType)))
            {
                CurvatureNamesByType.Add(value, GetCurvatureName(value));
            }
        }

        #endregion

        #region Protected methods

        /// <inheritdoc />
        protected override void OnActivate()
        {
            base.OnActivate();

            // The model keeps a reference to the active dialog; closing clears it.
            _model.CurvatureAnalysisViewModel = this;
        }

        /// <inheritdoc />
        protected override void OnDeactivate(bool close)
        {
            if (close)
            {
                // On close the results are reset only if no user view was made from them.
                if (!_userViewCreated)
                {
                    Reset();
                }

                _model.CurvatureAnalysisViewModel = null;
                SelectionBoxViewModel.Clear();
            }

            base.OnDeactivate(close);
        }

        #endregion

        #region Static methods

        /// <summary>
        /// Opens the curvature analysis dialog
        /// </summary>
        public static void OpenCurvatureAnalysisDialog(IWindowManager windowManager, IEventAggregator events, Document3DBrowserViewModel document3DBrowserViewModel, Graphics3DModel graphics3DModel)
        {
            // The window title comes from the localized CurvatureAnalysis resource.
            var viewModel = new CurvatureAnalysisViewModel(events, document3DBrowserViewModel)
            {
                DisplayName = Application.Current.TryFindResource("CurvatureAnalysis").ToString()
            };

            windowManager.ShowWindow(viewModel);
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Determines the curvature on the given surface
        /// </summary>
        public async void Analyze()
        {
            // Measure analysis time
            var stopwatch = new Stopwatch();
            stopwatch.Start();

            var taskMessage = Application.Current.TryFindResource("CurvatureAnalysis").ToString();
            var cts = new CancellationTokenSource();

            // In AllParts mode the scene's top-level children form the set; otherwise it is the
            // selection box items.
            var analysisItems = SelectionBoxViewModel.CurrentSelectionType == Markups.SelectionMode.AllParts ? new HashSet<AssemblyItemModel>(_interactive3DCanvas.Graphics3DModel.Scene.Children) : new HashSet<AssemblyItemModel>(SelectionBoxViewModel.SelectedItems);

            // When no reset is pending, a changed item set forces one: analyzing {A,B} and then
            // {B,A} only recolors, while {A} followed by {A,B} reanalyzes.
            if (!_resetNeeded)
            {
                _resetNeeded = !_items.SetEquals(analysisItems);
            }

            // Stores a copy, so later edits to the selection do not change the remembered set.
            _items = new HashSet<AssemblyItemModel>(analysisItems);

            if (_resetNeeded)
            {
                Reset();

                await TaskUtilities.ExecuteWithBusyIndicatorAsync(_events, () =>
                {
                    if (SelectionBoxViewModel.CurrentSelectionType == Markups.SelectionMode.AllParts)
                    {
                        // Blocks on LoadSurfaces inside the callback so the surfaces are loaded
                        // before the full-scene analysis starts.
                        _model.LoadSurfaces().GetAwaiter().GetResult();
                        _model.Analyze(cts.Token);
                    }
                    else
                    {
                        // Analyze all the selected items
                        _model.Analyze(SelectionBoxViewModel.SelectedItems, cts.Token);
                    }

                    // Remembers which view the fresh results were produced in.
                    _originatingView = _interactive3DCanvas.Graphics3DModel.SelectedGraphics3DView;
                }, taskMessage, false, cts);
            }
            else
            {
                await TaskUtilities.ExecuteWithBusyIndicatorAsync(_events, () =>
                {
                    _events.PublishOnUIThread(new ProcessingStartedMessage(taskMessage, false));
                    // Reuses the earlier analysis and reapplies coloring, then updates the
                    // selected view to show it.
                    _model.Recolor(_userViewCreated, cts.Token);

                    _interactive3DCanvas.Graphics3DModel.SelectedGraphics3DView.Update();
                }, taskMessage, false, cts);
            }

            // Raised after either path, including a cancelled one, since the model's ranges and
            // results may have changed.
            NotifyOfPropertyChange(() => MinResult);
            NotifyOfPropertyChange(() => MaxResult);
            NotifyOfPropertyChange(() => MinValue);
            NotifyOfPropertyChange(() => MaxValue);
            NotifyOfPropertyChange(() => ShowExtendedGradientColoring);

            // Only an uncancelled run clears the selections, enables user views and marks the
            // results current. A cancelled full analysis leaves the flag true from Reset, so the
            // next call starts over.
            if (!cts.IsCancellationRequested)
            {
                _document3DBrowserViewModel.Browser3DAssemblyViewModel.SelectionModel.ClearSelection();
                SelectionBoxViewModel.Clear();
                CreateUserViewEnabled = true;
                _resetNeeded = false;
            }

            NotifyOfPropertyChange(() => ResetEnabled);

            stopwatch.Stop();
            // Elapsed time is reported whether or not the run was cancelled.
            TelemetryManager.TrackEvent(TelemetryManager.AnalysisTool, _interactive3DCanvas.Graphics3DModel.TelemetryId, new Dictionary<string, string>()
            {
                { TelemetryManager.Type, TelemetryManager.Curvature }
            }, new Dictionary<string, double>()
            {
                { TelemetryManager.Timing, stopwatch.ElapsedMilliseconds }
            });
        }

        /// <summary>
        /// Resets the curvature object back to its default state
        /// </summary>
        public void Reset()
        {
            CreateUserViewEnabled = false;

            // The model reset is skipped once the canvas is disposed, but the local flags and
            // notifications still apply.
            if (!_interactive3DCanvas.Disposed)
            {
                _model.Reset();
            }

            _resetNeeded = true;
            _userViewCreated = false;

            NotifyOfPropertyChange(() => MaxValue);
            NotifyOfPropertyChange(() => MinValue);
            NotifyOfPropertyChange(() => MaxResult);
            NotifyOfPropertyChange(() => MinResult);
            NotifyOfPropertyChange(() => ResetEnabled);
            NotifyOfPropertyChange(() => ShowExtendedGradientColoring);
        }

        /// <inheritdoc />
        public virtual void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Cancel();
            }
        }

        /// <summary>
        /// Notify of the changed min value through binding
        /// </summary>
        public void NotifyOfMinValueChanged()
        {
            // Raises the same notifications as the MinValue setter without changing the value.
            NotifyOfPropertyChange(() => MinValue);
            NotifyOfPropertyChange(() => ShowExtendedGradientColoring);
        }

        /// <summary>
        /// Notify of the changed max value through binding
        /// </summary>
        public void NotifyOfMaxValueChanged()
        {
            NotifyOfPropertyChange(() => MaxValue); 
            NotifyOfPropertyChange(() => ShowExtendedGradientColoring);
        }


        #endregion

        #region IHandle Members

        /// <inheritdoc />
        public void Handle(UpdateLanguageMessage message)
        {
            DisplayName = Application.Current.TryFindResource("CurvatureAnalysis").ToString();
            InitializeCurvatureNames();
            SelectionBoxViewModel.NotifyOfPropertyChange(() => SelectionBoxViewModel.Name);
            UpdateInvisibleStateForAssemblyItem(null, null);

            NotifyOfPropertyChange(() => CurvatureNamesByType);
            // Re-notifying the selection lets its displayed name pick up the rebuilt dictionary.
            NotifyOfPropertyChange(() => SelectedCurvature);            
        }

        #endregion

        #region Constructor

        /// <inheritdoc />
        public CurvatureAnalysisViewModel(IEventAggregator events, Document3DBrowserViewModel document3DBrowserViewModel) : 
            base(events, document3DBrowserViewModel, document3DBrowserViewModel.Document3DViewModel.Interactive3DCanvas.Graphics3DModel.CurvatureAnalysisModel)
        {
            // The same model instance the base constructor received.
            _model = _interactive3DCanvas.Graphics3DModel.CurvatureAnalysisModel;

            InitializeCurvatureNames();

            // Subscribing is what routes UpdateLanguageMessage to Handle.
            _events.Subscribe(this);
            
            // This empty set is not compared on the first Analyze because _resetNeeded starts
            // true.
            _items = new HashSet<AssemblyItemModel>();
        }

        #endregion
    }
}
