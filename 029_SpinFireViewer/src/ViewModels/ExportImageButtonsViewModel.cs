/*
 * Copies the current view to the clipboard while a busy indicator is shown. It first tries a
 * vectorized export, which may leave a temporary EMF file. If that fails, it falls back to a
 * raster image at the export options' size. Export preparation and cleanup bracket both paths, and
 * a telemetry event records the timing and the pixel count.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using Caliburn.Micro;

using SpinFire.Common.Managers;
using SpinFire.Common.Utilities;
using SpinFire.Graphics;
using SpinFire.Graphics.Models.Export;
using Math = System.Math;

namespace SpinFire.Viewer.ViewModels
{
  public class ExportImageButtonsViewModel : PropertyChangedBase
  {
    #region Fields

    private readonly IEventAggregator _events;
    private readonly GraphicsModel _graphicsModel;
    private readonly ImageExportModel _imageExportModel;
    private readonly ExportViewModel _exportViewModel;

    #endregion Fields

    #region Public Methods

    public async void CopyToClipboard()
    {
      await TaskUtilities.ExecuteWithBusyIndicatorAsync(_events, () =>
      {
        // Temporary EMF files from earlier copies are removed before a new one may be registered
        // below.
        _graphicsModel.CleanUpTemporaryEmfFiles();

        var sw = new Stopwatch();

        // Started after the cleanup, so the reported timing covers only preparation, export and
        // finishing.
        sw.Start();

        _exportViewModel.PrepareGetImage();

        string filePath;
        string image;

        if (_imageExportModel.ExportVectorizedToClipboard(out filePath, out image))
        {
          if (!string.IsNullOrEmpty(filePath))
          {
            // A vectorized export can succeed without producing a file, so only a non-empty path
            // is queued for later deletion.
            _graphicsModel.RegisterTempEmfForDeletion(filePath);
          }
        }
        else
        {
          // Export sizes are fractional and are rounded to whole pixels; for example, 1919.6
          // becomes 1920.
          var dataBytes = _graphicsModel.GetWindowImage((int)Math.Round(_imageExportModel.Options.Width), (int)Math.Round(_imageExportModel.Options.Height), false);

          // WPF clipboard access needs an STA thread, so the raster bytes are set from the UI
          // thread.
          Execute.OnUIThread(() =>
          {
            Clipboard.SetDataObject(dataBytes);
          });
        }

        _exportViewModel.FinishGetImage();

        TelemetryManager.TrackEvent(TelemetryManager.ExportFile, _graphicsModel.TelemetryId,
          new Dictionary<string, string>
          {
            { TelemetryManager.Format, "Clipboard" }
          },
          new Dictionary<string, double>
          {
            {TelemetryManager.Timing, sw.ElapsedMilliseconds},
            {TelemetryManager.Resolution, _imageExportModel.Options.Width * _imageExportModel.Options.Height}
          },
          false);
      }, $"{Application.Current.TryFindResource("GeneratingScreenshot")}...", true);
    }

    #endregion Public Methods

    #region Constructor

    public ExportImageButtonsViewModel(IEventAggregator events, GraphicsModel graphicsModel, ImageExportModel imageExportModel, ExportViewModel exportViewModel)
    {
      _events = events;
      _graphicsModel = graphicsModel;
      _imageExportModel = imageExportModel;
      _exportViewModel = exportViewModel;
    }

    #endregion Constructor
  }
}
