using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows;
using Caliburn.Micro;
using SpinFire.Graphics;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Export;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Viewer.ViewModels.Markups;

namespace SpinFire.Viewer.ViewModels
{
    /// <summary>
    /// Export window for one branch of a document's trees (dimension markups, notes, annotations)
    /// or for a tube's data: shows the export model's options, then hands the table to the
    /// document's table export.
    /// </summary>
    public class ExportTreeItemsViewModel : Screen, IExportTableModel
    {
        private readonly GraphicsModel _graphicsModel;
        private readonly DocumentBrowserViewModel _documentBrowserViewModel;
        private readonly MarkupGroupItemViewModel _markupGroupItemViewModel;
        private readonly IEnumerable<AnnotationItemViewModel> _annotationItemViewModels;
        private readonly MarkupModel _markupModel;

        /// <summary>The options shown in the window and used by the export.</summary>
        public ExportDataTableBaseModel ExportModel { get; }

        public void Export()
        {
            if (!ExportModel.GetExportSavePath(_graphicsModel.FilePath))
                return;

            _documentBrowserViewModel.DocumentViewModel.ExportTableData(this, ExportModel);
            TryClose(true);
        }

        public void Cancel()
        {
            TryClose(false);
        }

        /// <summary>
        /// A tube gives its own table; markups give a row (name, description, comments) each and
        /// annotations a row (name) each, all of them or, with OnlyVisible, the shown ones only.
        /// </summary>
        public DataTable GetSaveDataTable(CancellationTokenSource cancellationTokenSource = null)
        {
            if (_markupModel is IExportTableModel exportTableModel)
                return exportTableModel.GetSaveDataTable(cancellationTokenSource);

            var dataTable = new DataTable { Locale = System.Globalization.CultureInfo.CurrentCulture };
            dataTable.Columns.Add(Application.Current.TryFindResource("Name")?.ToString() ?? "Name");

            if (_markupGroupItemViewModel != null)
            {
                dataTable.Columns.Add(Application.Current.TryFindResource("Description")?.ToString() ?? "Description");
                dataTable.Columns.Add(Application.Current.TryFindResource("Comments")?.ToString() ?? "Comments");

                foreach (var markupModel in _markupGroupItemViewModel.MarkupItemViewModels.Select(a => a.MarkupModel))
                {
                    if (OnlyVisible && !markupModel.Visible)
                        continue;
                    dataTable.Rows.Add(markupModel.Name, markupModel.Description, markupModel.Comments);
                }
            }
            else
            {
                foreach (var annotationItemViewModel in Descendants(_annotationItemViewModels))
                {
                    if (OnlyVisible && annotationItemViewModel.IsChecked == false)
                        continue;
                    dataTable.Rows.Add(annotationItemViewModel.Name);
                }
            }

            return dataTable;
        }

        public string FormatDoubleValue(double value) =>
            _graphicsModel.ConvertLengthFromDefaultToActiveUnit(value).ToString("F" + _graphicsModel.DecimalPlaces);

        private bool OnlyVisible =>
            (ExportModel as MarkupDimensionsExportModel)?.OnlyVisible ?? (ExportModel as NotesExportModel)?.OnlyVisible ?? (ExportModel as AnnotationsExportModel)?.OnlyVisible ?? false;

        private static IEnumerable<AnnotationItemViewModel> Descendants(IEnumerable<AnnotationItemViewModel> items) =>
            items.SelectMany(a => new[] { a }.Concat(Descendants(a.Children ?? Enumerable.Empty<AnnotationItemViewModel>())));

        private ExportTreeItemsViewModel(GraphicsModel graphicsModel, DocumentBrowserViewModel documentBrowserViewModel, string displayNameKey,
            ExportDataTableBaseModel exportModel)
        {
            _graphicsModel = graphicsModel;
            _documentBrowserViewModel = documentBrowserViewModel;
            ExportModel = exportModel;
            DisplayName = Application.Current.TryFindResource(displayNameKey)?.ToString();
        }

        /// <summary>A markup group: dimension markups or notes.</summary>
        public ExportTreeItemsViewModel(IEventAggregator events, GraphicsModel graphicsModel, DocumentBrowserViewModel documentBrowserViewModel,
            string displayNameKey, MarkupGroupItemViewModel markupGroupItemViewModel)
            : this(graphicsModel, documentBrowserViewModel, displayNameKey,
                   markupGroupItemViewModel is DimensionsGroupItemViewModel ? new MarkupDimensionsExportModel() : new NotesExportModel())
        {
            _markupGroupItemViewModel = markupGroupItemViewModel;
        }

        /// <summary>The annotation tree.</summary>
        public ExportTreeItemsViewModel(IEventAggregator events, GraphicsModel graphicsModel, DocumentBrowserViewModel documentBrowserViewModel,
            string displayNameKey, IEnumerable<AnnotationItemViewModel> annotationItemViewModels)
            : this(graphicsModel, documentBrowserViewModel, displayNameKey, new AnnotationsExportModel())
        {
            _annotationItemViewModels = annotationItemViewModels;
        }

        /// <summary>One tube markup, whose table it builds itself.</summary>
        public ExportTreeItemsViewModel(IEventAggregator events, GraphicsModel graphicsModel, DocumentBrowserViewModel documentBrowserViewModel,
            string displayNameKey, MarkupModel markupModel)
            : this(graphicsModel, documentBrowserViewModel, displayNameKey, new TubeDataExportModel())
        {
            _markupModel = markupModel;
        }
    }
}
