using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Caliburn.Micro;
using SpinFire.Common.Models.TemplatesEditor;
using SpinFire.Common.ViewModels;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Export;
using SpinFire.Viewer.ViewModels.Assembly;

namespace SpinFire.Viewer.ViewModels
{
    /// <summary>
    /// The properties window of the selected assembly items: one item's attributes in the list
    /// (PropertiesListView), several items each with its own list one below the other
    /// (FilteredItemsControl, scrolled as a whole by ScrollViewer); Copy and Export take the
    /// attributes as a table. It also owns the user-defined metadata rows, each with a unique id
    /// and its own validation.
    /// </summary>
    public class PropertiesViewModel : Screen, IExportTableModel
    {
        private readonly Document3DViewModel _document3DViewModel;
        private ScrollViewer _scrollViewer;
        private uint _lastExternalMetadataItemViewModelId;

        public List<AssemblyPropertiesItemViewModel> AssemblyPropertiesItemViewModels { get; }

        /// <summary>The attributes of the one item shown, or null when several are.</summary>
        public List<AttributeViewModel> SingleItemAttributes => AssemblyPropertiesItemViewModels.Count == 1 ? AssemblyPropertiesItemViewModels[0].Attributes : null;

        /// <summary>The items shown one below the other, or null when only one is.</summary>
        public List<AssemblyPropertiesItemViewModel> SeveralItems => AssemblyPropertiesItemViewModels.Count > 1 ? AssemblyPropertiesItemViewModels : null;

        /// <summary>The Centro information of the document's resource (its saved id file); null for a local file.</summary>
        public CentroResourceInfoViewModel CentroResourceInfoViewModel { get; }

        public ObservableCollection<ExternalMetadataItemViewModel> ExternalMetadataItemViewModels { get; } = new ObservableCollection<ExternalMetadataItemViewModel>();

        /// <summary>True while any metadata row has a validation error.</summary>
        public bool HasValidationErrors => ExternalMetadataItemViewModels.Any(item => !string.IsNullOrEmpty(item.Error));

        public uint GetUniqueExternalMetadataItemViewModelId() => ++_lastExternalMetadataItemViewModelId;

        public void NotifyOfValidationErrorsChanged() => NotifyOfPropertyChange(() => HasValidationErrors);

        public void Copy()
        {
            ExportDataTableBaseModel.CopyText(GetSaveDataTable(), "\t");
        }

        public void Export()
        {
            var dataExportModel = new PropertiesDataExportModel();
            if (!dataExportModel.GetExportSavePath(_document3DViewModel.FilePath))
                return;

            _document3DViewModel.ExportTableData(this, dataExportModel);
        }

        /// <summary>
        /// One row per attribute: the item's name, the attribute's name and value.
        /// </summary>
        public DataTable GetSaveDataTable(CancellationTokenSource cancellationTokenSource = null)
        {
            var dataTable = new DataTable { Locale = CultureInfo.CurrentCulture };
            dataTable.ExtendedProperties.Add("DataSource", TableModel.DataSource.Properties);
            dataTable.Columns.Add(Application.Current.TryFindResource("Item")?.ToString() ?? "Item");
            dataTable.Columns.Add(Application.Current.TryFindResource("Name")?.ToString() ?? "Name");
            dataTable.Columns.Add(Application.Current.TryFindResource("Value")?.ToString() ?? "Value");

            foreach (var item in AssemblyPropertiesItemViewModels)
            {
                foreach (var attribute in item.Attributes)
                {
                    if (cancellationTokenSource?.IsCancellationRequested == true)
                        return null;
                    dataTable.Rows.Add(item.AssemblyItemDisplayName, attribute.Name, attribute.Value);
                }
            }

            return dataTable;
        }

        public string FormatDoubleValue(double value) => value.ToString(CultureInfo.CurrentCulture);

        /// <summary>
        /// An item's list hands its wheel turns on, so that the items scroll as a whole.
        /// </summary>
        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);
            _scrollViewer = (view as FrameworkElement)?.FindName("ScrollViewer") as ScrollViewer;
        }

        protected override void OnDeactivate(bool close)
        {
            base.OnDeactivate(close);
            if (close)
                CentroResourceInfoViewModel?.Dispose();
        }

        public PropertiesViewModel(IEnumerable<AssemblyItemModel> assemblyItemModels, Document3DViewModel document3DViewModel)
        {
            _document3DViewModel = document3DViewModel;
            AssemblyPropertiesItemViewModels = assemblyItemModels.Select(a => new AssemblyPropertiesItemViewModel(a)).ToList();
            foreach (var item in AssemblyPropertiesItemViewModels)
            {
                item.MouseWheel += (sender, e) => _scrollViewer?.RaiseEvent(e);
            }

            // The keys the viewer was given for a file opened from Centro, as the browsers' share link reads them.
            if (document3DViewModel.InteractiveCanvas.MainViewModel is MainViewModel { HasResourceKey: true } mainViewModel)
            {
                CentroResourceInfoViewModel = new CentroResourceInfoViewModel(mainViewModel.PartKey, mainViewModel.ResourceVersionKey, document3DViewModel.FilePath);
                if (CentroResourceInfoViewModel.IsAvailable)
                    _ = CentroResourceInfoViewModel.GetCentroProperties();
            }
        }
    }
}
