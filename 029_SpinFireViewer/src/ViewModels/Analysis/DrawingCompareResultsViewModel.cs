/*
 * Backs a drawing compare results window, which shows the difference percentage, a transparency
 * slider that redraws the result and, when the compare model has a drawing root, a drawings tree
 * cached on the model. Several result windows may be open at once, and they share an active count
 * kept by DrawingCompareViewModel. The window that closes while that count is 1 deletes the
 * bitmaps and result data and restores the drawing's tree visibilities, camera and highlight.
 * Every closing window also stores its position on the canvas's compare view model, so the next
 * results window can open in the same place.
 */
using Caliburn.Micro;
using SpinFire.Controls.DialogManager;
using SpinFire.Common.Messages;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Analysis;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.Viewer.Messages;
using SpinFire.Viewer.ViewModels.Drawing;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace SpinFire.Viewer.ViewModels.Analysis
{
  public class DrawingCompareResultsViewModel : Screen, IDrawingCompareResultsViewModel
  {
    private readonly IWindowManager _windowManager;
    private readonly IEventAggregator _events;
    private readonly Document2DBrowserViewModel _document2DBrowserViewModel;
    private readonly Interactive2DCanvas _interactive2DCanvas;
    private readonly DrawingCompareViewModel _drawingCompareViewModel;
    private DrawingCompareModel _drawingCompareModel;
    /// <summary>
    /// Fixed at construction; zero means the compared drawings are identical.
    /// </summary>
    private readonly float _drawingDifference;
    private Browser2DDrawingsViewModel _browser2DDrawingsViewModel;

    public DrawingCompareModel DrawingCompareModel
    {
      get => _drawingCompareModel;
      // A new model rebuilds the tree view model, whose private setter raises nothing, so the tree
      // and its visibility are notified here.
      set
      {
        if (_drawingCompareModel == value)
          return;

        _drawingCompareModel = value;

        SetupDrawingCompareModel();
        NotifyOfPropertyChange(() => Browser2DDrawingsViewModel);
        NotifyOfPropertyChange(() => TreeVisible);
      }
    }

    /// <summary>
    /// Exact comparison with zero, so even 0.01 counts as a difference.
    /// </summary>
    public bool HasDifference => _drawingDifference != 0;

    /// <summary>
    /// Every set writes the transparency to the model and reapplies it to the canvas at once, with
    /// no check for an unchanged value.
    /// </summary>
    public int SliderValue { get => _drawingCompareModel.Transparency; set { _drawingCompareModel.Transparency = value; _drawingCompareModel.UpdateResultTransparency(_interactive2DCanvas.Graphics2DModel); } }

    public string FormattedDifference
    {
      get
      {
        // For example, a difference of 12.5 shows the CompareSettingsFilterDifferences text
        // followed by ": 12.5%".
        if (_drawingDifference != 0)
          return $"{Application.Current.TryFindResource("CompareSettingsFilterDifferences")}: {_drawingDifference}%";
        return Application.Current.TryFindResource("IdenticalDrawings").ToString();
      }
    }
    public Visibility TreeVisible => Browser2DDrawingsViewModel != null ? Visibility.Visible : Visibility.Collapsed;

    public Browser2DDrawingsViewModel Browser2DDrawingsViewModel
    {
      get => _browser2DDrawingsViewModel;
      private set => _browser2DDrawingsViewModel = value;
    }

    private void SetupDrawingCompareModel()
    {
      // Without a drawing root, no tree is shown and any tree cached on the model is dropped.
      if (_drawingCompareModel.DrawingRootItemModel != null)
      {
        // The tree is created once per model and cached on it, so later result windows for the
        // same model reuse it.
        if (_drawingCompareModel.Browser2DDrawingsViewModel == null)
        {
          Browser2DDrawingsViewModel = new Browser2DDrawingsViewModel(_events, _windowManager, _document2DBrowserViewModel, _interactive2DCanvas);
          _drawingCompareModel.Browser2DDrawingsViewModel = Browser2DDrawingsViewModel;
        }
        else
          Browser2DDrawingsViewModel = (Browser2DDrawingsViewModel)_drawingCompareModel.Browser2DDrawingsViewModel;
      }
      else
      {
        Browser2DDrawingsViewModel = null;
        _drawingCompareModel.Browser2DDrawingsViewModel = null;
      }
    }

    protected override void OnActivate()
    {
      // Compare has already counted this window among the open result windows.
      _drawingCompareViewModel.EnableCreateDrawing();
      base.OnActivate();

      // Cancels any running measurement and subscribes for messages while the window is active.
      _interactive2DCanvas.CancelMeasurements();
      _events.Subscribe(this);
    }

    protected override void OnDeactivate(bool close)
    {
      // A count of 1 means this is the only result window still counted, so it performs the shared
      // cleanup.
      if (_drawingCompareViewModel.GetResultDisplayActiveCount() == 1)
      {
        _drawingCompareViewModel.DeleteBitmaps(true);
        // The graphics cleanup needs a live canvas; the bitmaps are deleted regardless.
        if (!_interactive2DCanvas.Disposed)
        {
          DrawingCompareModel.DeleteResultData(_interactive2DCanvas.Graphics2DModel);
          _drawingCompareViewModel.RestoreTreeVisibilitiesAndCamera(_interactive2DCanvas.Graphics2DModel);
          _interactive2DCanvas.Graphics2DModel.DrawingRoot.SetHighlightStyle(false);
          _interactive2DCanvas.Graphics2DModel.SynchronousRefreshUpdateCanvas();
        }
      }

      // The count is decremented, so only the last open result window performs the cleanup above.
      var remainingCount = _drawingCompareViewModel.GetResultDisplayActiveCount() - 1;
      // Lowers the count by one through a reset followed by re-increments; a count of 3 becomes 0
      // and then 2.
      _drawingCompareViewModel.ResetResultDisplayActiveCount();
      for (var i = 0; i < remainingCount; i++)
        _drawingCompareViewModel.IncreaseResultDisplayActiveCount();

      // The view is the Window the window manager created, and its position is cached for the next
      // results window.
      var currentWindow = (Window)GetView();

      //WindowStartupLocation is set to manual so it is possible to set left and top properties
      ((DrawingCompareViewModel)_interactive2DCanvas.Graphics2DModel.DrawingCompareViewModel).CachedDrawingCompareResultsWindowSettingsByName = new Dictionary<string, object>
      {
          { "WindowStartupLocation", WindowStartupLocation.Manual },
          { "Left", currentWindow.Left },
          { "Top", currentWindow.Top }
      };


      base.OnDeactivate(close);

      // After base deactivation, measurements are cancelled through the event aggregator and the
      // subscription made in OnActivate ends.
      _events.PublishOnUIThread(new CancelMeasurementsMessage());
      _events.Unsubscribe(this);
    }

    public void SetVisibilityLockObject(object visibilityLockObject, bool isOpenedWindowVisible)
    {
      // Delegates to DialogManager with this window, the requested visibility and the lock object.
      DialogManager.ChangeOpenedWindowVisibility((Window)GetView(), isOpenedWindowVisible, visibilityLockObject);
    }

    /// <summary>
    /// Close, Cancel and Escape all go through TryClose, which leads to the OnDeactivate cleanup.
    /// </summary>
    public void Close()
    {
      TryClose();
    }
    /// <summary>
    /// Titles the screen from the DrawingCompare resource and shows it with the given settings,
    /// such as the cached position dictionary.
    /// </summary>
    public static void OpenDrawingCompareResultsSystemDialog(
      IWindowManager windowManager,
      Screen modelCompareResultsViewModel,
      IDictionary<string, object> settingsByName)
    {
      modelCompareResultsViewModel.DisplayName = Application.Current.TryFindResource("DrawingCompare").ToString();
      windowManager.ShowWindow(modelCompareResultsViewModel, null, settingsByName);
    }
    public void Cancel()
    {
      TryClose();
    }

    public void OnKeyDown(KeyEventArgs e)
    {
      if (e.Key == Key.Escape)
        TryClose();
    }

    public DrawingCompareResultsViewModel(
      IWindowManager windowManager,
      IEventAggregator events,
      Document2DBrowserViewModel document2DBrowserViewModel,
      DrawingCompareModel drawingCompareModel,
      DrawingCompareViewModel drawingCompareViewModel,
      Interactive2DCanvas interactive2DCanvas,
      float drawingDifference)
    {
      _windowManager = windowManager;
      _events = events;
      _document2DBrowserViewModel = document2DBrowserViewModel;
      _interactive2DCanvas = interactive2DCanvas;
      _drawingCompareModel = drawingCompareModel;
      _drawingCompareViewModel = drawingCompareViewModel;
      _drawingDifference = drawingDifference;

      // The field was assigned directly, bypassing the DrawingCompareModel setter, so the tree is
      // set up here.
      SetupDrawingCompareModel();
      // The count is not reset here: Compare counted this window, and other result windows
      // may still be open.
    }
  }
}
