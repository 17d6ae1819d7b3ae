using Caliburn.Micro;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.UI.Graphics.Models.Options;
using SpinFire.UI.Graphics.ViewModels;
using ZetaLongPaths;

namespace SpinFire.Library.ViewModels
{
    public class BatchConvertFolderPathOptionViewModel : FolderPathOptionViewModel
    {
        private readonly ConversionExportViewModel _conversionExportViewModel;

        public ConversionExportViewModel ConversionExportViewModel => _conversionExportViewModel;

        public override string DisplayName => $"{OptionModel.ImportExportModel.ImportDisplayName} {OptionModel.DisplayName}";

        /// <summary>
        /// Shows the folder option only while its export is checked. The panel's pending-change and
        /// error state is then recomputed.
        /// </summary>
        public void SetIsVisible()
        {
            IsVisible = ConversionExportViewModel.IsChecked;

            _optionPanelViewModel.CheckForPendingChanges();
        }

        public BatchConvertFolderPathOptionViewModel(FolderPathOptionModel folderPathOptionModel, ConversionExportViewModel conversionExportViewModel, IEventAggregator events, IWindowManager windowManager, IOptionPanelViewModel optionPanelViewModel) : base(folderPathOptionModel, events, windowManager, optionPanelViewModel)
        {
            _conversionExportViewModel = conversionExportViewModel;
            // Visibility starts from the export's current checked state. Later updates come only
            // through SetIsVisible.
            IsVisible = ConversionExportViewModel.IsChecked;
        }
    }
}
