using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using SpinFire.Graphics;
using SpinFire.Graphics.Models.Export;
using SpinFire.UI.Graphics.ViewModels;

namespace SpinFire.Viewer.ViewModels
{
    /// <summary>
    /// The viewer's export window: the export model's options, with the image and camera settings
    /// of the view beside them when there are any, and for an image export the copy to clipboard
    /// button. Export closes it with true once the options are kept.
    /// </summary>
    public class ExportViewModel : ExportModelViewModel
    {
        public ImageSettingsViewModel ImageSettingsViewModel { get; }

        public CameraSettingsViewModel CameraSettingsViewModel { get; }

        public ExportImageButtonsViewModel ExtraButtonsViewModel { get; }

        /// <summary>The options not shown by the image settings.</summary>
        public List<OptionViewModel> ExportWithoutImageOptions =>
            ExportOptions.Where(a => ImageSettingsViewModel == null || a.OptionModel.ImportExportModel != ImageSettingsViewModel).ToList();

        public void ApplyAsync()
        {
            ApplySettings();
            CheckForPendingChanges();
        }

        public void Export()
        {
            ApplySettings();
            TryClose(true);
        }

        public void Cancel()
        {
            TryClose(false);
        }

        /// <summary>The image is made from the model's options, so the window's pending values are kept first.</summary>
        public void PrepareGetImage()
        {
            Execute.OnUIThread(ApplySettings);
        }

        public void FinishGetImage()
        {
            Execute.OnUIThread(CheckForPendingChanges);
        }

        public ExportViewModel(IWindowManager windowManager, IEventAggregator events, ExportModel exportModel, bool onlyVisibleEnabled,
            GraphicsModel graphicsModel = null, ImageSettingsViewModel imageSettingsViewModel = null, CameraSettingsViewModel cameraSettingsViewModel = null)
            : base(windowManager, events, exportModel, onlyVisibleEnabled)
        {
            ImageSettingsViewModel = imageSettingsViewModel;
            CameraSettingsViewModel = cameraSettingsViewModel;
            DisplayName = exportModel.DisplayName;

            if (exportModel is ImageExportModel imageExportModel && graphicsModel != null)
                ExtraButtonsViewModel = new ExportImageButtonsViewModel(events, graphicsModel, imageExportModel, this);
        }
    }
}
