using System.Linq;
using Caliburn.Micro;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.UI.Graphics.Models.Options;
using SpinFire.UI.Graphics.ViewModels;
using ZetaLongPaths;

namespace SpinFire.Library.ViewModels
{
    public class BatchConvertFolderPathOptionViewModel : FolderPathOptionViewModel
    {
        private readonly ConversionExportViewModel[] _conversionExportViewModels;

        public ConversionExportViewModel ConversionExportViewModel => _conversionExportViewModels[0];

        public override string DisplayName => $"{OptionModel.ImportExportModel.ImportDisplayName} {OptionModel.DisplayName}";

        /// <summary>
        /// Shows the folder option only while any export of its type is checked. The panel's
        /// pending-change and error state is then recomputed.
        /// </summary>
        public void SetIsVisible()
        {
            IsVisible = _conversionExportViewModels.Any(a => a.IsChecked);

            _optionPanelViewModel.CheckForPendingChanges();
        }

        public BatchConvertFolderPathOptionViewModel(FolderPathOptionModel folderPathOptionModel, ConversionExportViewModel[] conversionExportViewModels, IEventAggregator events, IWindowManager windowManager, IOptionPanelViewModel optionPanelViewModel) : base(folderPathOptionModel, events, windowManager, optionPanelViewModel)
        {
            _conversionExportViewModels = conversionExportViewModels;
            // Visibility starts from the exports' current checked state. Later updates come only
            // through SetIsVisible.
            IsVisible = _conversionExportViewModels.Any(a => a.IsChecked);
        }
    }
}
