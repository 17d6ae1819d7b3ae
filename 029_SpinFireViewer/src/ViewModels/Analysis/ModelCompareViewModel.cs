/*
 * Compares two user-picked sets of assembly items and shows where they differ by coloring added,
 * removed and unchanged segments in the selected 3D view. OnActivate copies the view's geometry
 * data and hooks the view's update event and the model's invisible-state event. OnClosing unhooks
 * both and, unless a results dialog is open, puts the copy back. Calculate runs a BRep or
 * tessellation comparison in the background behind a busy indicator, or a visual comparison
 * directly, then hides the main scene and colors the result. While ViewUpdateLock scopes are open,
 * view updates are swallowed, and one shared cancellation source lets progress reports stop a
 * running comparison.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using Caliburn.Micro;
using IWindowManager = Caliburn.Micro.IWindowManager;
using SpinFire.Common.EventArguments;
using SpinFire.Common.Messages;
using SpinFire.Common.Managers;
using SpinFire.Common.Utilities;
using SpinFire.Controls.ColorPicker;
using SpinFire.Graphics;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Analysis;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Views;
using SpinFire.Graphics.Models.Views.Serialization;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Data.Analysis.ModelCompare;
using PropertyChangedEventArgs = System.ComponentModel.PropertyChangedEventArgs;
using ModelCompareDataType = SpinFire.IO.Data.Analysis.ModelCompare.ModelCompareType;

using SpinFire.Viewer.ViewModels.Markups;
using SpinFire.Graphics.Messages;
using SpinFire.UI.Graphics.ViewModels;
using SpinFire.Controls.MessageBox;
using SpinFire.Controls.TreeListView;
using SpinFire.Common.Properties;

namespace SpinFire.Viewer.ViewModels.Analysis
{
	public class ModelCompareViewModel : AssemblyItemSelectionWindowViewModel, IDisposable, IModelCompareViewModel, IHandle<UpdateLanguageMessage>, IHandle<LengthUnitMessage>
	{
		#region
		/// <summary>
		/// BRep and Tessellation map onto the data-layer compare types and use the modelling
		/// tolerance; Visual ignores the tolerance setting and is computed without a busy indicator
		/// or results dialog.
		/// </summary>
		public enum ModelCompareType
		{
			BRep,
			Tessellation,
			Visual
		}
		#endregion

		#region -- Non-Public Members --
		readonly Document3DBrowserViewModel _document3DBrowserViewModel;
		
		private ModelCompareModel _modelCompareGraphicsModel;
		private bool _isDisposed;
		private bool _resultsOpened;
		private AssemblyPartSelectionBoxViewModel _selectionGroup1;
		private AssemblyPartSelectionBoxViewModel _selectionGroup2;
		private ColorPickerDataContext _colorPickerWindowDataContext;
		private CancellationTokenSource _cancellationTokenSource;
		private ModelCompareType _selectedToolOption;
		private double _modellingTolerance;
		/// <summary>
		/// Nesting depth of open ViewUpdateLock scopes, changed with Interlocked so that increments
		/// and decrements from different threads are not lost.
		/// </summary>
		private int _viewUpdateCount;
		private GeometryData _cachedGeometryData;

		/// <summary>
		/// While any lock scope is open, OnUpdatingGraphicsView marks view updates as handled,
		/// which suppresses them.
		/// </summary>
		private bool IsInViewUpdateSection => _viewUpdateCount > 0;

		/// <summary>
		/// Colors of the currently chosen discrete palette, built into a fresh list on every read.
		/// </summary>
		private static IEnumerable<Color> MapPalette => SpinFire.Common.Utilities.ColorUtilities.GetSelectedColorPalette(Viewer3DSettings.Default.SelectedColorPalette, SpinFire.Common.Utilities.ColorUtilities.ColorPaletteType.Discrete).Colors.ToList();

		/// <summary>
		/// Copy of the selected view's geometry data taken in OnActivate; OnClosing restores it
		/// when no results dialog is open.
		/// </summary>
		private GeometryData _geometryData
		{
			get => _cachedGeometryData;

			set => _cachedGeometryData = value;
		}

        #endregion

        #region -- Public Members --
		
        public Dictionary<string, object> CachedModelCompareResultsWindowSettingsByName { get; set; }

		public ModelCompareType SelectedCompareType
		{
			get => _selectedToolOption;

			set
			{
				// Recomputed on every assignment, even an unchanged one, so the bound tolerance
				// controls always get refreshed.
				ModellingToleranceEnabled = (value == ModelCompareType.BRep || value == ModelCompareType.Tessellation);
				NotifyOfPropertyChange(() => ModellingToleranceEnabled);

				// Only a real change removes the previous result's geometry from the selected view
				// and re-evaluates the invisible state in both selection boxes.
				if (_selectedToolOption!= value)
				{
					_selectedToolOption = value;

					_modelCompareGraphicsModel?.ResetGeometryData(_interactive3DCanvas.Graphics3DModel.SelectedGraphics3DView);

					UpdateInvisibleStateForAssemblyItem(null, null);
				}

				NotifyOfPropertyChange(() => IsToleranceResetEnabled);
				NotifyOfPropertyChange(() => SelectedCompareType);
			}
		}

		/// <summary>
		/// Reset is offered only when the tolerance is in use and not already zero, which is the
		/// value Reset restores.
		/// </summary>
		public bool IsToleranceResetEnabled => (ModellingToleranceEnabled && (ModellingTolerance != 0));

		public double ModellingTolerance
		{
			get => _modellingTolerance;

			set
			{
				_modellingTolerance = value;

				NotifyOfPropertyChange(() => ModellingTolerance);
				NotifyOfPropertyChange(() => IsToleranceResetEnabled);
			}
		}

		private bool _modellingToleranceEnabled;

		public bool ModellingToleranceEnabled
		{
			get => _modellingToleranceEnabled;

			// Raises no notification itself; the SelectedCompareType setter raises it after
			// assigning.
			set => _modellingToleranceEnabled = value;
		}

		public Brush AddedColor
		{
			// The color lives in Viewer3DSettings rather than in a field, so each read builds a
			// new brush, and OnClosing saves the settings.
			get => new SolidColorBrush(Viewer3DSettings.Default.ModelCompareAddedColor);

			set
			{
				// The assigned value must be a SolidColorBrush, otherwise the cast throws; the
				// text color is notified too because it is derived from this color.
				Viewer3DSettings.Default.ModelCompareAddedColor = ((SolidColorBrush)value).Color;

				NotifyOfPropertyChange(() => AddedColor);
				NotifyOfPropertyChange(() => AddedTextColor);
			}
		}
		
		public Brush RemovedColor
		{
			get => new SolidColorBrush(Viewer3DSettings.Default.ModelCompareRemovedColor);

			set
			{
				Viewer3DSettings.Default.ModelCompareRemovedColor = ((SolidColorBrush)value).Color;

				NotifyOfPropertyChange(() => RemovedColor);
				NotifyOfPropertyChange(() => RemovedTextColor);
			}
		}

		public Brush UnchangedColor
		{
			get => new SolidColorBrush(Viewer3DSettings.Default.ModelCompareUnchangedColor);

			set
			{
				Viewer3DSettings.Default.ModelCompareUnchangedColor = ((SolidColorBrush)value).Color;

				NotifyOfPropertyChange(() => UnchangedColor);
				NotifyOfPropertyChange(() => UnchangedTextColor);
			}
		}

		/// <summary>
		/// Recomputed from the stored color on each read, so it always contrasts with the current
		/// swatch.
		/// </summary>
		public Brush AddedTextColor => SpinFire.Graphics.Utilities.ColorUtilities.GetContrastingTextColor(AddedColor);

		public Brush RemovedTextColor => SpinFire.Graphics.Utilities.ColorUtilities.GetContrastingTextColor(RemovedColor);

		public Brush UnchangedTextColor => SpinFire.Graphics.Utilities.ColorUtilities.GetContrastingTextColor(UnchangedColor);

		public AssemblyPartSelectionBoxViewModel SelectionGroup1
		{
			get => _selectionGroup1;

			set
			{
				_selectionGroup1 = value;
				NotifyOfPropertyChange(() => SelectionGroup1);
			}
		}

		public AssemblyPartSelectionBoxViewModel SelectionGroup2
		{
			get => _selectionGroup2;

			set
			{
				_selectionGroup2 = value;
				NotifyOfPropertyChange(() => SelectionGroup2);
			}
		}

		public bool HasItems => SelectionGroup1.SelectedItems.Any() || SelectionGroup2.SelectedItems.Any();

		public bool CanCalculate
		{
			get
			{
				// Requires a visible item in each group, no open results dialog, and at least one
				// CAD model in the scene that is not hidden.
				if (HasVisibleItemsInBothGroups && !IsResultOpened)
					return _interactive3DCanvas.Graphics3DModel.CADModelItemModels.Any(a => (a.IsVisible != false));

				return false;
			}
		}

		public bool IsResultOpened
		{
			get => _resultsOpened;

			set
			{
				// Notifies CanCalculate because this flag blocks new calculations while results
				// are shown.
				_resultsOpened = value;
				NotifyOfPropertyChange(() => CanCalculate);
			}
		}

		/// <summary>
		/// IsVisible is nullable; "!= false" counts null as visible, so only items explicitly
		/// hidden are excluded.
		/// </summary>
		public bool HasVisibleItemsInBothGroups => SelectionGroup1.SelectedItems.Any(e => e.IsVisible != false) && SelectionGroup2.SelectedItems.Any(e => e.IsVisible != false);

		/// <summary>
		/// Reading this can also change SelectedCompareType; see IsBRepAvailable.
		/// </summary>
		public bool CanUseBRepAlgorithm => IsBRepAvailable();

		#endregion

		#region -- Constructors, Destructors, Cleanup -

		public ModelCompareViewModel(IEventAggregator events, Document3DBrowserViewModel document3DBrowserViewModel) : base(events, document3DBrowserViewModel.Document3DViewModel.Interactive3DCanvas)
		{
			// Lets the Handle methods receive language and length-unit messages; Dispose
			// unsubscribes.
			events.Subscribe(this);

			_document3DBrowserViewModel = document3DBrowserViewModel;

			_cancellationTokenSource = new CancellationTokenSource();

			// The field already defaults to BRep, so the change branch is skipped here; that
			// matters because the selection groups do not exist yet.
			SelectedCompareType = ModelCompareType.BRep;

			ModellingTolerance = 0;
			ModellingToleranceEnabled = true;

			// Writes the stored colors back to themselves, which only raises the brush and
			// text-color notifications.
			AddedColor = new SolidColorBrush(Viewer3DSettings.Default.ModelCompareAddedColor);
			RemovedColor = new SolidColorBrush(Viewer3DSettings.Default.ModelCompareRemovedColor);
			UnchangedColor = new SolidColorBrush(Viewer3DSettings.Default.ModelCompareUnchangedColor);

			// Both boxes use IsValidItem to filter what can be picked.
			SelectionGroup1 = new AssemblyPartCompareSelectionBoxViewModel(this, IsValidItem, events,
				document3DBrowserViewModel.Document3DViewModel.Interactive3DCanvas, "SelectOldPartsSubassemblies", true);

			SelectionGroup2 = new AssemblyPartCompareSelectionBoxViewModel(this, IsValidItem, events,
				document3DBrowserViewModel.Document3DViewModel.Interactive3DCanvas, "SelectNewPartsSubassemblies", true);

			// Hiding or showing items can change CanCalculate; Dispose removes this handler.
			_interactive3DCanvas.Graphics3DModel.VisibilityChanged.Event += OnVisibilityChanged;
        }

		/// <summary>
		/// Assemblies, subassembly items and CAD models always pass; a part passes only when it and
		/// its siblings are all of the Part type.
		/// </summary>
		internal static bool IsValidItem(AssemblyItemModel assemblyItemModel)
		{
			return assemblyItemModel.Type == AssemblyItemModel.AssemblyItemType.Assembly ||
			       assemblyItemModel.Type == AssemblyItemModel.AssemblyItemType.SubassemblyItem ||
			       assemblyItemModel.Type == AssemblyItemModel.AssemblyItemType.CADModel ||
			       assemblyItemModel.AreThisAndSiblingsOfEqualType(AssemblyItemModel.AssemblyItemType.Part);
		}

		private Brush DisplayColorPickerWindow(Brush brush)
		{
			var result = brush;
			var color = ((SolidColorBrush)brush).Color;

			// One data context is reused across calls, so the palette section is added only once;
			// later opens just preselect the current color.
			if (_colorPickerWindowDataContext == null)
			{
				_colorPickerWindowDataContext = new ColorPickerDataContext(color, true);

				ColorPalettesOptionViewModel.AddPaletteSection(_colorPickerWindowDataContext, Viewer3DSettings.Default.SelectedColorPalette, SpinFire.Common.Utilities.ColorUtilities.ColorPaletteType.Discrete);
			}
			else
			{
				_colorPickerWindowDataContext.SelectedColor = color;
			}

			_colorPickerWindowDataContext.ResetForbiddenColors();

			// When the dialog is not confirmed, the incoming brush is returned, so the caller's
			// setter reassigns the same color.
			if (SpinFire.Controls.ColorPicker.ColorPicker.ShowDialog(_colorPickerWindowDataContext) == true)
				result = new SolidColorBrush(_colorPickerWindowDataContext.SelectedColor);

			return result;
		}

		private void UpdateDisplayTexts()
		{
			// Re-read on every language change so that the title follows the current resources.
			DisplayName = Application.Current.TryFindResource("ModelCompare").ToString();

			UpdateInvisibleStateForAssemblyItem(null, null);

			// Prompts both boxes to re-read their Name captions after a language switch.
			SelectionGroup1.NotifyOfPropertyChange(() => SelectionGroup1.Name);
			SelectionGroup2.NotifyOfPropertyChange(() => SelectionGroup2.Name);
		}

		/// <summary>
		/// A scope guard that raises the update counter on construction and lowers it on Dispose.
		/// Nested locks add up: for example, two nested scopes give a count of 2, and updates stay
		/// suppressed until both are disposed.
		/// </summary>
		public sealed class ViewUpdateLock : IDisposable
		{
			public ViewUpdateLock(ModelCompareViewModel modelCompareViewModel)
			{
				this.modelCompareViewModel = modelCompareViewModel;

				Interlocked.Increment(ref this.modelCompareViewModel._viewUpdateCount);
			}

			public void Dispose()
			{
				Interlocked.Decrement(ref this.modelCompareViewModel._viewUpdateCount);

				GC.SuppressFinalize(this);
			}

			private readonly ModelCompareViewModel modelCompareViewModel;
		}

		public async void Calculate()
		{
			var stopwatch = new Stopwatch();
			stopwatch.Start();

			// The previous result is cleared first, so the copy below is taken from the restored
			// view, not from a colored result.
			_modelCompareGraphicsModel?.ResetGeometryData(_interactive3DCanvas.Graphics3DModel.SelectedGraphics3DView);

			var geometryData = new GeometryData(_interactive3DCanvas.Graphics3DModel.SelectedGraphics3DView.GeometryData);

			// Snapshots the selections, so background work is not affected by later changes in the
			// UI.
			var selectedItems1 = SelectionGroup1.SelectedItems.ToList();
			var selectedItems2 = SelectionGroup2.SelectedItems.ToList();

			var calculatingText = Application.Current.TryFindResource("ModelCompare").ToString();
			// A fresh source means a cancel from an earlier run does not stop this one;
			// RunModelCompare and NotifyOfProcessingValueChanged both read it.
			_cancellationTokenSource = new CancellationTokenSource();

			if (_selectedToolOption == ModelCompareType.BRep || _selectedToolOption == ModelCompareType.Tessellation)
            {
				var type = _selectedToolOption == ModelCompareType.BRep ? ModelCompareDataType.BRep : ModelCompareDataType.Tessellation;
				await TaskUtilities.ExecuteWithBusyIndicatorAsync(_events, () => RunModelCompare(type, selectedItems1, selectedItems2, geometryData), calculatingText, false, _cancellationTokenSource, true);

				// On cancel, the view is only refreshed; CompleteUpdate, user-view enabling and
				// telemetry are skipped.
				if (_cancellationTokenSource.IsCancellationRequested)
				{
					UpdateSelectedGraphicsView();
					return;
				}

				_interactive3DCanvas.Graphics3DModel.SelectedGraphics3DView.CompleteUpdate();
			}
			else
            {
				// The visual comparison runs on the calling thread and opens no results dialog.
				var modelCompareModel = _interactive3DCanvas.Graphics3DModel.ModelCompare(
					ModelCompareDataType.Visual, ModellingTolerance, selectedItems1, selectedItems2);

				_modelCompareGraphicsModel = modelCompareModel;

				SelectionBoxUpdated();

				modelCompareModel.DefaultGeometryData = geometryData;
				modelCompareModel.AddToSelectedView();

				// Hides the main scene so that only the colored comparison segments remain
				// visible.
				_interactive3DCanvas.Graphics3DModel.Scene.IsVisible = false;
				modelCompareModel.SetSegmentColors(ModelCompareModel.ModelCompareColor.Added);
				modelCompareModel.SetSegmentColors(ModelCompareModel.ModelCompareColor.Removed);
				modelCompareModel.SetSegmentColors(ModelCompareModel.ModelCompareColor.Unchanged);

				// An exhaustive update is used here, matching what OnUpdatingGraphicsView forces
				// for a Visual result.
				_interactive3DCanvas.Graphics3DModel.SelectedGraphics3DView.ExhaustiveUpdate();
            }

			// Enables saving the shown result as a user view; CreateUserView and ClearAll turn it
			// off again.
			CreateUserViewEnabled = true;

			var compareTypeTelemetryString = string.Empty;
			switch (SelectedCompareType)
            {
				case ModelCompareType.BRep:
					compareTypeTelemetryString = TelemetryManager.BRep;
					break;
				case ModelCompareType.Tessellation:
					compareTypeTelemetryString = TelemetryManager.Tessellation;
					break;
				case ModelCompareType.Visual:
					compareTypeTelemetryString = TelemetryManager.Visual;
					break;
			}

			// The timing covers the whole run, including the awaited background comparison.
			TelemetryManager.TrackEvent(TelemetryManager.AnalysisTool, _interactive3DCanvas.Graphics3DModel.TelemetryId,
						new Dictionary<string, string> { 
										   { TelemetryManager.Type, TelemetryManager.ModelCompare },
										   { TelemetryManager.CompareType, compareTypeTelemetryString },
						},
						new Dictionary<string, double> { 
										   { TelemetryManager.Timing, stopwatch.ElapsedMilliseconds },
						});
		}

		/// <summary>
		/// Progress callback: it posts the value to the UI thread and returns false once
		/// cancellation has been requested, true otherwise.
		/// </summary>
		public bool NotifyOfProcessingValueChanged(float value)
        {
			_events.PublishOnUIThread(new ProcessingValueMessage(value));

			return !_cancellationTokenSource.Token.IsCancellationRequested;
		}

		public void CreateUserView()
		{
			// Suppresses view updates while the user view is being created; if NewUserView returns
			// false, the flag stays set and no telemetry is sent.
			using (new ViewUpdateLock(this))
			{
				if (!_document3DBrowserViewModel.Browser3DViewsViewModel.UserViewGroupViewModel.NewUserView(Application.Current.TryFindResource("ModelCompare").ToString()))
					return;
			}

			CreateUserViewEnabled = false;

			TelemetryManager.TrackEvent(TelemetryManager.CreateUserView, _interactive3DCanvas.Graphics3DModel.TelemetryId,
						new Dictionary<string, string> { { TelemetryManager.Type, TelemetryManager.ModelCompare } });
		}

		public IModelCompareResultsViewModel OpenModelCompareResultsDialog(ModelCompareModel modelCompareModel)
		{
			// RunModelCompare runs off the UI thread, so the dialog is opened through the UI
			// dispatcher.
			return TaskUtilities.ExecuteOnUIThread(() => _document3DBrowserViewModel.Browser3DAssemblyViewModel.OpenModelCompareResultsDialog(modelCompareModel));
		}

		private void RunModelCompare(ModelCompareDataType modelCompareType, List<AssemblyItemModel> selectedItems1, List<AssemblyItemModel> selectedItems2, GeometryData geometryData)
		{
			// This is the long-running step, which is why cancellation is checked right after it.
			var modelCompareModel = _interactive3DCanvas.Graphics3DModel.ModelCompare(modelCompareType, ModellingTolerance, selectedItems1, selectedItems2);

			if (_cancellationTokenSource.Token.IsCancellationRequested)
				return;

			// A null result means the sets could not be compared; a warning is shown and nothing
			// is added to the view.
			if (modelCompareModel == null)
			{
				SpinFire.Controls.MessageBox.MessageBox.Show(Application.Current.TryFindResource("CouldNotCompareSets").ToString(), Application.Current.TryFindResource("ModelCompare").ToString()
				, MessageBoxButton.OK, MessageBoxImage.Warning);
			}
			else
			{
				_modelCompareGraphicsModel = modelCompareModel;

				SelectionBoxUpdated();

				// Holds back view updates while the results dialog opens.
				using (new ViewUpdateLock(this))
				{
					OpenModelCompareResultsDialog(modelCompareModel);
				}

				modelCompareModel.DefaultGeometryData = geometryData;
				modelCompareModel.AddToSelectedView();

				_interactive3DCanvas.Graphics3DModel.Scene.IsVisible = false;

				modelCompareModel.SetSegmentColors(ModelCompareModel.ModelCompareColor.Added);
				modelCompareModel.SetSegmentColors(ModelCompareModel.ModelCompareColor.Removed);
				modelCompareModel.SetSegmentColors(ModelCompareModel.ModelCompareColor.Unchanged);
			}
		}

		/// <summary>
		/// Restoring the view applies only when the selected view is not a user view: an open
		/// results dialog is closed, otherwise the geometry copy from OnActivate is put back and
		/// the markups are refreshed.
		/// </summary>
		public void OnClosing()
		{
			using (new ViewUpdateLock(this))
			{
				if (_interactive3DCanvas.Graphics3DModel.SelectedGraphics3DView.UserViewItemModel == null)
				{
					var currentGraphics3DView = _interactive3DCanvas.Graphics3DModel.SelectedGraphics3DView;

					if (_interactive3DCanvas.Graphics3DModel.ModelCompareResultsViewModel != null)
					{
						_interactive3DCanvas.Graphics3DModel.ModelCompareResultsViewModel.Close(true);
					}
					else
					{
						//Update View
						currentGraphics3DView.ChangeGeometryData(_geometryData);

						var userViewItemModel = currentGraphics3DView.UserViewItemModel;
						currentGraphics3DView.UpdateMarkups();

						currentGraphics3DView.Update();
					}
				}

				// Dropping the result stops OnUpdatingGraphicsView from forcing exhaustive
				// updates.
				_modelCompareGraphicsModel = null;

				CreateUserViewEnabled = false;

				SelectionGroup1.Clear();
				SelectionGroup2.Clear();
			}

			// Unhooks the handlers added in OnActivate before the final update, so that update is
			// neither suppressed nor forced to be exhaustive.
			_interactive3DCanvas.Graphics3DModel.SelectedGraphics3DView.UpdateGraphicsView -= OnUpdatingGraphicsView;
			_interactive3DCanvas.Graphics3DModel.UpdateInvisibleStateForAssemblyItem -= UpdateInvisibleStateForAssemblyItem;

			UpdateSelectedGraphicsView();

			// Persists any result colors changed through the color setters.
			Viewer3DSettings.Default.Save();
		}

		public void SetAddedColor()
		{
			AddedColor = DisplayColorPickerWindow(AddedColor);
    	}

		public void SetRemovedColor()
		{
			RemovedColor = DisplayColorPickerWindow(RemovedColor);
		}

		public void SetUnchangedColor()
		{
			UnchangedColor = DisplayColorPickerWindow(UnchangedColor);
		}

		public override void TryClose(bool? dialogResult = null)
		{
			// Clears both selections before the base close logic runs.
			SelectionGroup1.Clear();
			SelectionGroup2.Clear();

			base.TryClose(dialogResult);
		}

		public void ClearAll()
		{
			// View updates raised while the selections are cleared are swallowed; a single update
			// follows below.
			using (new ViewUpdateLock(this))
			{
				SelectionGroup1.Clear();
				SelectionGroup2.Clear();
			}

			// Removes the result geometry from the view, but keeps the model reference.
			_modelCompareGraphicsModel?.ResetGeometryData(this._interactive3DCanvas.Graphics3DModel.SelectedGraphics3DView);

            UpdateSelectedGraphicsView();

			SelectionBoxUpdated();

			CreateUserViewEnabled = false;
		}

		// event handler of selected graphics view's UpdateGraphicsView event
		private void OnUpdatingGraphicsView(object sender, HandledEventArgs eventArgs)
		{
			// Other senders are ignored. A Visual result turns every update into an exhaustive
			// one; otherwise updates are suppressed only while a lock is open, and in all
			// remaining cases the default update proceeds.
			if (sender is Graphics3DView graphics3DView)
			{
				if (_modelCompareGraphicsModel?.ModelCompareData?.Type == ModelCompareDataType.Visual)
				{
					graphics3DView.ExhaustiveUpdate();
					eventArgs.Handled = true;
				}
				else if (IsInViewUpdateSection)
				{
					eventArgs.Handled = true;
				}
			}
		}

		protected override void OnActivate()
		{
			base.OnActivate();

			// Copies the geometry data so that OnClosing can restore the view as it was on
			// activation.
			_geometryData = new GeometryData(_interactive3DCanvas.Graphics3DModel.SelectedGraphics3DView.GeometryData);

			// Hooks the view that is selected now; OnClosing unhooks whichever view is selected at
			// that time.
			_interactive3DCanvas.Graphics3DModel.SelectedGraphics3DView.UpdateGraphicsView += OnUpdatingGraphicsView;
			_interactive3DCanvas.Graphics3DModel.UpdateInvisibleStateForAssemblyItem += UpdateInvisibleStateForAssemblyItem;
			// Only the first selection group has selection enabled on activation.
			SelectionGroup1.SelectionEnabled = true;

			UpdateSelectedGraphicsView();
		}

		protected virtual void Dispose(bool disposing)
		{
			if (_isDisposed)
				return;

			if (disposing)
			{
				if (_cancellationTokenSource != null)
				{
					// Cancels any running comparison before the source is disposed.
					_cancellationTokenSource.Cancel();
					_cancellationTokenSource.Dispose();
					_cancellationTokenSource = null;
				}

				_interactive3DCanvas.Graphics3DModel.VisibilityChanged.Event -= OnVisibilityChanged;
				_events.Unsubscribe(this);
			}

			// Set regardless of the disposing argument, so any later call returns early.
			_isDisposed = true;
		}

		public void OnVisibilityChanged(object sender, EventArgs eventArgs)
		{
			NotifyOfPropertyChange(() => CanCalculate);
		}

		public void UpdateSelectedGraphicsView()
		{
			_interactive3DCanvas.Graphics3DModel.SelectedGraphics3DView.Update();
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

        public void OpenModelCompareSystemDialog(Caliburn.Micro.IWindowManager windowManager)
        {
			UpdateDisplayTexts();

			NotifyOfPropertyChange(() => AddedColor);
			NotifyOfPropertyChange(() => RemovedColor);
			NotifyOfPropertyChange(() => UnchangedColor);

			windowManager.ShowWindow(this);
		}

		private bool IsBRepAvailable()
        {
			// With nothing selected, BRep counts as available and the compare type is left alone.
			if (SelectionGroup1.SelectedItems.Count == 0 && SelectionGroup2.SelectedItems.Count == 0)
				return true;

			// A selected item counts as tessellated when any descendant of Geometry type is
			// explicitly visible; null visibility does not count. For example, one visible
			// Geometry child in either group disables BRep.
			var selectedGeometryIsTessellated = SelectionGroup1.SelectedItems.Concat(SelectionGroup2.SelectedItems)
				.Any(e => e.GetAllAssemblyItemsByType(AssemblyItemModel.AssemblyItemType.Geometry).Any(c => c.IsVisible == true));

			if (selectedGeometryIsTessellated)
			{
				// Switches away from BRep automatically so that the selected type stays usable.
				if (SelectedCompareType == ModelCompareType.BRep)
					SelectedCompareType = ModelCompareType.Tessellation;
			}

			return !selectedGeometryIsTessellated;
		}

		/// <summary>
		/// Called after the selections change; it re-raises every derived flag, and
		/// CanUseBRepAlgorithm is raised before CanCalculate.
		/// </summary>
		public override void SelectionBoxUpdated()
		{
			NotifyOfPropertyChange(() => HasItems);
			NotifyOfPropertyChange(() => HasVisibleItemsInBothGroups);
			NotifyOfPropertyChange(() => CanUseBRepAlgorithm);
			NotifyOfPropertyChange(() => CanCalculate);
		}

		public void UpdateInvisibleStateForAssemblyItem(object sender, AssemblyItemModel assemblyItemModel)
		{
			// While a results dialog is open, the boxes' invisible states are left unchanged.
			if (!IsResultOpened)
			{
				SelectionGroup1.UpdateInvisibleStateForAssemblyItem(sender, assemblyItemModel);
				SelectionGroup2.UpdateInvisibleStateForAssemblyItem(sender, assemblyItemModel);
			}
		}

		public void Reset()
		{
			ModellingTolerance = 0;
		}

		public void Handle(UpdateLanguageMessage message)
		{
			UpdateDisplayTexts();
		}

		/// <summary>
		/// Only the bound abbreviation depends on the length unit, so it is the only notification
		/// raised.
		/// </summary>
		public virtual void Handle(LengthUnitMessage message)
		{
			NotifyOfPropertyChange(() => LengthUnitAbbreviation);
		}

		/// <summary>
		/// Yields null when either the canvas or its graphics model is null.
		/// </summary>
		public string LengthUnitAbbreviation => _interactive3DCanvas?.Graphics3DModel?.LengthUnitAbbreviation;

		#endregion
	}
}
