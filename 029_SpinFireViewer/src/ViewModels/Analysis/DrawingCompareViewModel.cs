/*
 * View model for a window where the user picks two drawings from the 2D drawing tree, sets a
 * differences colour, a background colour and marker options, and runs a comparison through
 * DrawingCompareModel. Compare runs the work under a busy indicator, opens a results dialog with
 * the computed percentage difference, and CreateDrawing saves the result bitmap and can import it
 * into the document. Comparison bitmaps, the result bitmap, the percentage and a snapshot of tree
 * visibilities are fields shared across runs; each run restores the previous snapshot before
 * taking a new one. Changing the background colour discards the cached comparison bitmaps.
 * Activation disables undo/redo and OnClosing restores the prior setting.
 */
using Caliburn.Micro;
using MahApps.Metro.Controls;
using SpinFire.Common.Managers;
using SpinFire.Common.Messages;
using SpinFire.Common.Properties;
using SpinFire.Common.Utilities;
using SpinFire.Controls.ColorPicker;
using SpinFire.Controls.FileFolderPicker;
using SpinFire.Controls.MessageBox;
using SpinFire.Graphics;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Messages;
using SpinFire.Graphics.Models.Analysis;
using SpinFire.Graphics.Models.Drawing;
using SpinFire.Graphics.Utilities;
using SpinFire.UI.Graphics.ViewModels;
using SpinFire.Viewer.ViewModels.Markups;
using SpinFire.Workspace;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Bitmap = System.Drawing.Bitmap;
using ColorUtilities = SpinFire.Common.Utilities.ColorUtilities;
using GraphicsColorUtilities = SpinFire.Graphics.Utilities.ColorUtilities;

namespace SpinFire.Viewer.ViewModels.Analysis
{
	/// <summary>
	/// Colours are stored in Viewer2DSettings rather than in fields, so every colour read reflects
	/// the saved setting and OnClosing persists whatever was chosen.
	/// </summary>
	public class DrawingCompareViewModel : DrawingItemSelectionWindowViewModel, IDrawingCompareViewModel, IHandle<UpdateLanguageMessage>, IHandle<LengthUnitMessage>, IDisposable
	{
		/// <summary>
		/// Provides the interactive canvas, the undo/redo switch and the browser that opens the
		/// results dialog.
		/// </summary>
		private readonly Document2DBrowserViewModel _document2DBrowserViewModel;

		/// <summary>
		/// Settings colours captured at construction; Reset restores them and IsResetEnabled
		/// compares against them.
		/// </summary>
		private readonly SolidColorBrush _defaultDifferencesColor;
		private readonly SolidColorBrush _defaultBackgroundColor;
		private readonly DrawingCompareModel _drawingCompareModel;

		/// <summary>
		/// Visibility of each DrawingRoot child, by index, taken just before a comparison; null
		/// means there is nothing to restore.
		/// </summary>
		private bool?[] _resultVisibilities;
		/// <summary>
		/// Incremented once per comparison run; callers read or zero it through the public counter
		/// methods.
		/// </summary>
		private int _resultDisplayActiveCount;
		/// <summary>
		/// Always two slots; they are passed into CompareTwoDrawings and replaced by its output,
		/// and HaveResultComparisonBitmaps treats them as present only when both slots are
		/// non-null.
		/// </summary>
		private Bitmap[] _comparisonBitmaps;
		private Bitmap _resultBitmap;
		/// <summary>
		/// Output of the last comparison; zero skips the isolated view and disables CreateDrawing.
		/// </summary>
		private float _percentageDifference;
		private bool _isCreateDrawingEnabled;

		/// <summary>
		/// Large is passed to CompareTwoDrawings as true, Small as false.
		/// </summary>
		public enum MarkerSize
		{
			Small,
			Large
		}

		private MarkerSize _selectedMarkerSize;
		public MarkerSize SelectedMarkerSize
		{
			get { return _selectedMarkerSize; }
			set
			{
				if (value == _selectedMarkerSize) return;
				_selectedMarkerSize = value;
				NotifyOfPropertyChange(() => SelectedMarkerSize);
			}
		}

		private DrawingSelectionBoxViewModel _selectionGroup;

		/// <summary>
		/// Rebuilt from settings on every access, so a palette change in settings is seen at once.
		/// </summary>
		private static IEnumerable<Color> _textColorPalette => ColorUtilities.GetSelectedColorPalette(
		  Viewer2DSettings.Default.SelectedColorPalette, ColorUtilities.ColorPaletteType.TextColors).Colors.ToList();

		private ColorPickerDataContext _colorPickerDataContext;

		private bool _crossesEnabled;
		private bool _circlesEnabled;
		public bool CirclesEnabled
		{
			get { return _circlesEnabled; }
			set
			{
				if (value == _circlesEnabled) return;
				_circlesEnabled = value;
				NotifyOfPropertyChange(() => CirclesEnabled);
				NotifyOfPropertyChange(() => IsResultMarkersEnabled);
				NotifyOfPropertyChange(() => IsResetEnabled);
			}
		}
		public bool CrossesEnabled
		{
			get { return _crossesEnabled; }
			set
			{
				if (value == _crossesEnabled) return;
				_crossesEnabled = value;
				NotifyOfPropertyChange(() => CrossesEnabled);
				NotifyOfPropertyChange(() => IsResultMarkersEnabled);
				NotifyOfPropertyChange(() => IsResetEnabled);
			}
		}

		/// <summary>
		/// Set by the BackgroundColor setter when comparison bitmaps existed, so the next Compare
		/// keeps the stored camera instead of zoom-fitting; cleared only after a comparison with a
		/// nonzero difference.
		/// </summary>
		private bool _IsCheckForEquivalentDrawing;

		/// <summary>
		/// The document's undo/redo-disabled flag as it was before activation, written back in
		/// OnClosing.
		/// </summary>
		private bool _preserveUndoRedoEnabled;

		private Dictionary<string, object> _cachedDrawingCompareResultsWindowSettingsByName;
		public Dictionary<string, object> CachedDrawingCompareResultsWindowSettingsByName
		{
			get { return _cachedDrawingCompareResultsWindowSettingsByName; }
			set { _cachedDrawingCompareResultsWindowSettingsByName = value; }
		}

		/// <summary>
		/// Each read builds a new brush from settings, so equality checks use IsEqualTo, not
		/// reference equality. The setter casts to SolidColorBrush, so any other brush type throws.
		/// </summary>
		public Brush BackgroundColor
		{
			get { return new SolidColorBrush(Viewer2DSettings.Default.DrawingCompareBackgroundColor); }
			set
			{
				Viewer2DSettings.Default.DrawingCompareBackgroundColor = ((SolidColorBrush)value).Color;
				NotifyOfPropertyChange(() => BackgroundColor);
				NotifyOfPropertyChange(() => BackgroundTextColor);
				NotifyOfPropertyChange(() => IsResetEnabled);
				// Must run before DeleteComparisonBitmaps, which empties the slots this check
				// reads.
				_IsCheckForEquivalentDrawing = HaveResultComparisonBitmaps();
				DeleteComparisonBitmaps();
			}
		}

		public Brush BackgroundTextColor => GraphicsColorUtilities.GetContrastingTextColor(BackgroundColor);

		/// <summary>
		/// Unlike BackgroundColor, changing this keeps the cached comparison bitmaps.
		/// </summary>
		public Brush DifferencesColor
		{
			get { return new SolidColorBrush(Viewer2DSettings.Default.DrawingCompareDifferencesColor); }
			set
			{
				Viewer2DSettings.Default.DrawingCompareDifferencesColor = ((SolidColorBrush)value).Color;
				NotifyOfPropertyChange(() => DifferencesColor);
				NotifyOfPropertyChange(() => DifferencesTextColor);
				NotifyOfPropertyChange(() => IsResetEnabled);
			}
		}

		public Brush DifferencesTextColor => GraphicsColorUtilities.GetContrastingTextColor(DifferencesColor);

		public DrawingSelectionBoxViewModel SelectionGroup
		{
			get { return _selectionGroup; }
			set
			{
				_selectionGroup = value;
				NotifyOfPropertyChange(() => SelectionGroup);
			}
		}

		public bool IsComplete => SelectionGroup.IsComplete;
		public string LengthUnitAbbreviation => _interactive2DCanvas?.Graphics2DModel?.LengthUnitAbbreviation;
		public bool IsResultMarkersEnabled => CirclesEnabled || CrossesEnabled;
		/// <summary>
		/// True when markers are on, any item is selected, or either colour differs from its
		/// construction-time default.
		/// </summary>
		public bool IsResetEnabled => IsResultMarkersEnabled ||
									SelectionGroup.SelectedItems.Any() ||
									!_defaultBackgroundColor.IsEqualTo(BackgroundColor) ||
									!_defaultDifferencesColor.IsEqualTo(DifferencesColor);
		public bool IsCreateDrawingEnabled => _isCreateDrawingEnabled;

		private bool _disposed;

		/// <summary>
		/// Routing the defaults through the colour setters makes the BackgroundColor setter run
		/// once, leaving the flag false and the bitmap slots empty.
		/// </summary>
		public DrawingCompareViewModel(IEventAggregator events,
			Document2DBrowserViewModel document2DBrowserViewModel) : base(events,
				document2DBrowserViewModel.DocumentViewModel.InteractiveCanvas)
		{
			events.Subscribe(this);

			_drawingCompareModel = new DrawingCompareModel(null);
			_resultVisibilities = null;
			_resultDisplayActiveCount = 0;
			_IsCheckForEquivalentDrawing = false;
			_comparisonBitmaps = new Bitmap[2];
			_resultBitmap = null;
			_percentageDifference = 0.0f;
			_isCreateDrawingEnabled = false;

			_document2DBrowserViewModel = document2DBrowserViewModel;

			_defaultDifferencesColor = new SolidColorBrush(Viewer2DSettings.Default.DrawingCompareDifferencesColor);
			DifferencesColor = _defaultDifferencesColor;

			_defaultBackgroundColor = new SolidColorBrush(Viewer2DSettings.Default.DrawingCompareBackgroundColor);
			BackgroundColor = _defaultBackgroundColor;

			// Selection is limited by IsParentBranchOrChildTextOrChildMarkup and works on the
			// document's interactive canvas.
			SelectionGroup = new DrawingSelectionBoxViewModel(this,
				IsParentBranchOrChildTextOrChildMarkup,
				events,
				(SpinFire.UI.Graphics.Canvases.Interactive2DCanvas)document2DBrowserViewModel.DocumentViewModel.InteractiveCanvas, "SelectTwoDrawings", true, 2);
		}

		/// <summary>
		/// Repeat calls do nothing once _disposed is set; comparison bitmaps are not disposed here.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (_disposed)
			{
				return;
			}

			if (disposing)
			{
				_drawingCompareModel?.Dispose();
				_resultBitmap?.Dispose();
			}

			_disposed = true;
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// async void, so exceptions are not returned to the caller. The flow is: store the camera
		/// if earlier results exist, run CompareHelper under the busy indicator, isolate the two
		/// drawings if they differ, then open the results dialog.
		/// </summary>
		public async void Compare()
		{
			Stopwatch stopWatch = new Stopwatch();
			stopWatch.Start();
			// Read before the comparison, because CompareHelper replaces _comparisonBitmaps with
			// fresh output.
			bool isCompareTwoDrawingsBitmapActive = HaveResultComparisonBitmaps();
			if (isCompareTwoDrawingsBitmapActive || _IsCheckForEquivalentDrawing)
			{
				_drawingCompareModel.StoreResultCamera(_interactive2DCanvas.Graphics2DModel);
			}
			// Captured before the await; indexes 0 and 1 below rely on two items being selected.
			var selectedItems = SelectionGroup.SelectedItems.ToArray();
			string processingMessage = Application.Current.TryFindResource("DrawingCompare").ToString();
			await TaskUtilities.ExecuteWithBusyIndicatorAsync(_events, CompareHelper, processingMessage);
			// With a difference, the whole DrawingRoot is hidden and only the two selected
			// drawings are shown. On a first run (no cached bitmaps, no flag) the view is
			// zoom-fitted and that camera is stored for later runs.
			if (_percentageDifference != 0.0f)
			{
				_interactive2DCanvas.Graphics2DModel.DrawingRoot.IsVisible = false;
				selectedItems[0].IsVisible = true;
				selectedItems[1].IsVisible = true;
				if (!isCompareTwoDrawingsBitmapActive && !_IsCheckForEquivalentDrawing)
				{
					_interactive2DCanvas.Graphics2DModel.ZoomFit(true);
					_drawingCompareModel.StoreResultCamera(_interactive2DCanvas.Graphics2DModel);
				}

				_IsCheckForEquivalentDrawing = false;
			}

			_interactive2DCanvas.Graphics2DModel.DrawingRoot.SetHighlightStyle(false);
			_interactive2DCanvas.Graphics2DModel.SelectedGraphicsView.CompleteUpdate();

			// A new model bound to the current Graphics2DModel is given to the dialog, separate
			// from the instance kept in _drawingCompareModel.
			OpenDrawingCompareResultsDialog(
				new DrawingCompareModel(_interactive2DCanvas.Graphics2DModel));

			if (_percentageDifference == 0.0f)
			{
				DisableCreateDrawing();
			}

			// Runs inside the busy indicator. The order matters: it drops the previous result
			// data, restores the previous visibilities and camera, and frees the old result bitmap
			// before snapshotting visibilities and comparing.
			void CompareHelper()
			{
				IncreaseResultDisplayActiveCount();
				DrawingCompareModel.DeleteResultData(_interactive2DCanvas.Graphics2DModel);
				RestoreTreeVisibilitiesAndCamera(_interactive2DCanvas.Graphics2DModel);
				DeleteBitmaps(false);
				var differencesColor = ((SolidColorBrush)DifferencesColor).Color;
				// Alpha is dropped; only RGB is carried over into System.Drawing colours.
				var markerColor = System.Drawing.Color.FromArgb(differencesColor.R, differencesColor.G, differencesColor.B);
				var backgroundColor = ((SolidColorBrush)BackgroundColor).Color;
				var graphicsColor = System.Drawing.Color.FromArgb(backgroundColor.R, backgroundColor.G, backgroundColor.B);

				var drawingRootFrames = _interactive2DCanvas.Graphics2DModel.DrawingRoot.Children;
				var count = drawingRootFrames.Count;
				// This snapshot is what RestoreTreeVisibilitiesAndCamera puts back on the next
				// run.
				_resultVisibilities = new bool?[count];
				for (var i = 0; i < count; i++)
				{
					_resultVisibilities[i] = drawingRootFrames[i].IsVisible;
				}

				// The existing comparison bitmaps go in as input and are replaced by the out
				// values, along with the result bitmap and the percentage. A false return shows
				// the error message, and the code after it still runs.
				if (!_drawingCompareModel.CompareTwoDrawings(_interactive2DCanvas.Graphics2DModel,
						_comparisonBitmaps, selectedItems, graphicsColor, markerColor,
						CrossesEnabled, CirclesEnabled,
						SelectedMarkerSize == MarkerSize.Large, out _percentageDifference,
						out _comparisonBitmaps, out _resultBitmap, out var errorData))
				{
					System.Windows.MessageBox.Show(errorData.Message);
				}

				_events.PublishOnUIThread(
					new ProcessingStartedMessage(processingMessage, false));

				// Refreshes IsComplete and IsResetEnabled after the run.
				SelectionBoxUpdated();
			}

			// Telemetry
			TelemetryManager.TrackEvent(
				TelemetryManager.AnalysisTool,
				_interactive2DCanvas.Graphics2DModel.TelemetryId,
				new Dictionary<string, string>
				{
					{TelemetryManager.Type, TelemetryManager.DrawingCompare}
				},
				new Dictionary<string, double>
				{
					{TelemetryManager.Timing, stopWatch.ElapsedMilliseconds}
				});
		}

		/// <summary>
		/// Saves _resultBitmap to a user-chosen file, then optionally imports it into the document
		/// under a busy indicator.
		/// </summary>
		public async void CreateDrawing()
		{
			string fileName = FileFolderPicker.SaveFile(Application.Current.TryFindResource("DrawingCompareResultImageName").ToString(), null, null, FileFiltersUtilities.BitmapSaveFilter, Application.Current.TryFindResource("SaveAsDialog").ToString());
			if (string.IsNullOrEmpty(fileName))
			{
				return;
			}

			string fileExtension = Path.GetExtension(fileName);
			// The extension picks the encoder; .jpg and .jpeg both write JPEG.
			switch (fileExtension)
			{
				case ".jpg":
				case ".jpeg":
					_resultBitmap.Save(fileName, System.Drawing.Imaging.ImageFormat.Jpeg);
					break;
				case ".png":
					_resultBitmap.Save(fileName, System.Drawing.Imaging.ImageFormat.Png);
					break;
				case ".bmp":
					_resultBitmap.Save(fileName, System.Drawing.Imaging.ImageFormat.Bmp);
					break;
				case ".tiff":
					_resultBitmap.Save(fileName, System.Drawing.Imaging.ImageFormat.Tiff);
					break;
			}

			// Answering No keeps the saved file but skips importing it into the document.
			if (SpinFire.Controls.MessageBox.MessageBox.Show(Application.Current.TryFindResource("AddResultImageToDrawing").ToString(),
					Application.Current.TryFindResource("CreateDrawing").ToString(),
					System.Windows.MessageBoxButton.YesNo,
					MessageBoxImage.Question) == MessageBoxResult.No)
			{
				return;
			}

			string processingMessage = Application.Current.TryFindResource("CreateDrawing").ToString();

			await TaskUtilities.ExecuteWithBusyIndicatorAsync(_events, CreateDrawingHelper, processingMessage);

			// Imports the bitmap into the current Graphics2DModel, then closes any open results
			// dialog.
			void CreateDrawingHelper()
			{
				DrawingCompareModel.ImportDrawingCompareResultBitmap(_resultBitmap, _interactive2DCanvas.Graphics2DModel,
					_events);
				_interactive2DCanvas.Graphics2DModel.DrawingCompareResultsViewModel?.Close();
			}
		}

		/// <summary>
		/// Called on open and on language change; re-reads the localized title and refreshes the
		/// selection box name.
		/// </summary>
		private void ChangeDisplayName()
		{
			DisplayName = Application.Current.TryFindResource("DrawingCompare").ToString();
			SelectionGroup.NotifyOfPropertyChange(() => SelectionGroup.Name);
		}

		/// <summary>
		/// The current undo/redo flag is saved before disabling, so OnClosing can put back whatever
		/// it was.
		/// </summary>
		protected override void OnActivate()
		{
			base.OnActivate();
			SelectionGroup.SelectionEnabled = true;

			_preserveUndoRedoEnabled = _document2DBrowserViewModel.DocumentViewModel.IsUndoRedoDisabled;
			_document2DBrowserViewModel.DocumentViewModel.IsUndoRedoDisabled = true;
		}

		#region Helpers
		#region Helper Methods

		public void EnableCreateDrawing()
		{
			_isCreateDrawingEnabled = true;
			NotifyOfPropertyChange(() => IsCreateDrawingEnabled);
		}

		public void DisableCreateDrawing()
		{
			_isCreateDrawingEnabled = false;
			NotifyOfPropertyChange(() => IsCreateDrawingEnabled);
		}

		/// <summary>
		/// Disposes only when both slots are filled; either way the slots are replaced with an
		/// empty pair.
		/// </summary>
		public void DeleteComparisonBitmaps()
		{
			if (HaveResultComparisonBitmaps())
			{
				_comparisonBitmaps[0].Dispose();
				_comparisonBitmaps[1].Dispose();
			}
			_comparisonBitmaps = new Bitmap[2];
		}

		/// <summary>
		/// Compare passes false to keep the comparison bitmaps as input for the next run; the
		/// result bitmap is always freed and CreateDrawing is disabled.
		/// </summary>
		public void DeleteBitmaps(bool deleteComparisonBitmaps)
		{
			if (deleteComparisonBitmaps)
			{
				DeleteComparisonBitmaps();
			}
			_resultBitmap?.Dispose();
			_resultBitmap = null;
			DisableCreateDrawing();
		}

		/// <summary>
		/// The camera is restored even when there is no visibility snapshot. Visibilities are
		/// applied by index, so this relies on DrawingRoot children keeping the same order as when
		/// the snapshot was taken.
		/// </summary>
		public void RestoreTreeVisibilitiesAndCamera(Graphics2DModel graphics2DModel)
		{
			_drawingCompareModel.RestoreCamera(graphics2DModel);
			if (_resultVisibilities == null)
			{
				return;
			}
			for (var i = 0; i < _resultVisibilities.Length; i++)
			{
				graphics2DModel.DrawingRoot.Children[i].IsVisible = _resultVisibilities[i];
			}
			// Cleared so a second call does not reapply stale visibilities.
			_resultVisibilities = null;
		}
		#endregion

		#region Private Methods
		private bool HaveResultComparisonBitmaps()
		{
			return _comparisonBitmaps?.Length == 2 && _comparisonBitmaps[0] != null && _comparisonBitmaps[1] != null;
		}

		/// <summary>
		/// Reuses one picker context across calls, creating it on first use with the text palette.
		/// If the dialog is cancelled, the passed brush is returned unchanged, and the caller's
		/// setter still runs.
		/// </summary>
		private Brush SetColor(Brush defaultColor)
		{
			var color = ((SolidColorBrush)defaultColor).Color;
			if (_colorPickerDataContext == null)
			{
				_colorPickerDataContext = new ColorPickerDataContext(color, true);
				ColorPalettesOptionViewModel.AddPaletteSection(_colorPickerDataContext,
					Viewer2DSettings.Default.SelectedColorPalette, ColorUtilities.ColorPaletteType.TextColors);
			}
			else
			{
				_colorPickerDataContext.SelectedColor = color;
			}
			_colorPickerDataContext.ResetForbiddenColors();
			return ColorPicker.ShowDialog(_colorPickerDataContext) == true
			  ? new SolidColorBrush(_colorPickerDataContext.SelectedColor)
			  : defaultColor;
		}

		/// <summary>
		/// Returns true for drawing or drawing-branch items, or when AreThisAndSiblingsOfEqualType
		/// holds for DrawingBranchObject.
		/// </summary>
		internal static bool IsParentBranchOrChildTextOrChildMarkup(DrawingItemModel a)
		{
			return a.Type == DrawingItemModel.DrawingItemType.DrawingObject
					 || a.Type == DrawingItemModel.DrawingItemType.DrawingBranchObject ||
					 a.AreThisAndSiblingsOfEqualType(DrawingItemModel.DrawingItemType.DrawingBranchObject);
		}
		#endregion
		#endregion

		#region Actions
		#region Dialog Handling
		/// <summary>
		/// The colour notifications refresh the bindings from settings before the window is shown,
		/// and CreateDrawing starts disabled.
		/// </summary>
		public void OpenDrawingCompareSystemDialog(IWindowManager windowManager)
		{
			ChangeDisplayName();
			NotifyOfPropertyChange(() => DifferencesColor);
			NotifyOfPropertyChange(() => BackgroundColor);
			DisableCreateDrawing();
			windowManager.ShowWindow(this);
		}

		public override void SelectionBoxUpdated()
		{
			NotifyOfPropertyChange(() => IsComplete);
			NotifyOfPropertyChange(() => IsResetEnabled);
		}

		/// <summary>
		/// Resetting BackgroundColor through its setter also discards the cached comparison
		/// bitmaps.
		/// </summary>
		public void Reset()
		{
			// Always destroy the open results dialog if the Reset button is clicked
			_interactive2DCanvas.Graphics2DModel.DrawingCompareResultsViewModel?.Close();
			CirclesEnabled = false;
			CrossesEnabled = false;
			_selectionGroup.Clear();
			DifferencesColor = _defaultDifferencesColor;
			BackgroundColor = _defaultBackgroundColor;
			NotifyOfPropertyChange(() => IsComplete);
			DisableCreateDrawing();
		}

		public void ResetResultDisplayActiveCount()
		{
			_resultDisplayActiveCount = 0;
		}

		public void IncreaseResultDisplayActiveCount()
		{
			_resultDisplayActiveCount++;
		}

		public int GetResultDisplayActiveCount()
		{
			return _resultDisplayActiveCount;
		}

		public void NotifyOfProcessingValueChanged(float value)
		{
			_events.PublishOnUIThread(new ProcessingValueMessage(value));
		}

		/// <summary>
		/// Runs on the UI thread through TaskUtilities and passes the current _percentageDifference
		/// to the browser's dialog.
		/// </summary>
		public IDrawingCompareResultsViewModel OpenDrawingCompareResultsDialog(DrawingCompareModel drawingCompareModel)
		{
			return TaskUtilities.ExecuteOnUIThread(() => _document2DBrowserViewModel.Browser2DDrawingsViewModel
				.OpenDrawingCompareResultsDialog(drawingCompareModel, _percentageDifference));
		}

		/// <summary>
		/// Closes the results dialog, restores the saved undo/redo flag, clears the selection and
		/// persists colour settings.
		/// </summary>
		public void OnClosing()
		{
			_interactive2DCanvas.Graphics2DModel.DrawingCompareResultsViewModel?.Close();
			_drawingCompareModel?.Dispose();
			_document2DBrowserViewModel.DocumentViewModel.IsUndoRedoDisabled = _preserveUndoRedoEnabled;
			_selectionGroup.Clear();
			Viewer2DSettings.Default.Save();
		}
		#endregion
		#region Buttons
		public void SetDifferencesColor()
		{
			DifferencesColor = SetColor(DifferencesColor);
		}

		public void SetBackgroundColor()
		{
			// Even on a cancelled picker this reassigns the same colour, so the setter still
			// clears the comparison bitmaps.
			BackgroundColor = SetColor(BackgroundColor);
		}

		/// <summary>
		/// The selection is cleared before the base close runs.
		/// </summary>
		public override void TryClose(bool? dialogResult = default)
		{
			SelectionGroup.Clear();
			base.TryClose(dialogResult);
		}

		public void ClearAll()
		{
			SelectionGroup.Clear();
			SelectionBoxUpdated();
		}
		#endregion
		#region Message Handlers
		public void Handle(UpdateLanguageMessage message)
		{
			ChangeDisplayName();
		}

		/// <summary>
		/// Virtual, so subclasses can react to unit changes; here it only refreshes the unit label
		/// taken from the canvas model.
		/// </summary>
		public virtual void Handle(LengthUnitMessage message)
		{
			NotifyOfPropertyChange(() => LengthUnitAbbreviation);
		}
		#endregion
		#endregion
	}
}
