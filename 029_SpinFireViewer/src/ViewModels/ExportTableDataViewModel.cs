using Caliburn.Micro;
using System;
using System.Windows.Controls;
using System.Windows;
using SpinFire.Graphics;
using System.Data;
using System.Threading;
using SpinFire.Controls.MessageBox;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Export;
using SpinFire.Controls.Utilities;
using System.Configuration;
using SpinFire.Common.Properties;
using System.Collections.Generic;
using SpinFire.Common.Utilities;
using System.IO;
using SpinFire.Common.Messages;
using SpinFire.Common.Models.TemplatesEditor;
using SpinFire.Core.Diagnostics;

namespace SpinFire.Viewer.ViewModels
{
    #region Class ExportTableDataViewModel
    /// <summary>
    /// ViewModel for exporting or previewing a table of document data.
    /// </summary>
    public sealed class ExportTableDataViewModel : Screen
    {
        #region Member Variables

        //
        // Injected
        //

        // The event aggregator.
        private readonly IEventAggregator mEvents;
        // The window manager.
        private readonly IWindowManager mWindowManager;
        // The model containing data about the file to be exported.
        private readonly ExportDataTableBaseModel mExportModel;
        // The document being exported.
        private readonly DocumentViewModel mDocumentViewModel;
        // The underlying model.
        private readonly IExportTableModel mExportTableModel;

        //
        // Managed
        //

        // The template select UI
        private TemplateSelectViewModel mTemplateSelectViewModel;

        // The export settings for the report.
        private readonly ApplicationSettingsBase mExportSettings;

        // The display string for the source of the data for the file to be exported (documentation, notes, part attributes, etc.)
        private string mDataSourceDisplayName;

        #endregion Member Variables

        #region Properties

        /// <summary>
        /// Gets the export settings for the document.
        /// </summary>
        public ApplicationSettingsBase ExportSettings
        {
            // This is the shared Default instance for the chosen data source, not a copy. Saving
            // it saves the user's settings for that export type.
            get { return mExportSettings; }
        }

        // The display string for the source of the export - documentation, part list, etc.
        public string DataSourceDisplayName
        {
            get { return mDataSourceDisplayName; }
            // Plain field with no change notification. It is read when the preview opens, so set
            // it before calling PreviewAsync.
            set { mDataSourceDisplayName = value; }
        }

        // The template stuff
        public TemplateSelectViewModel TemplateSelectViewModel
        {
            get { return mTemplateSelectViewModel; }
            // Raises change notification so a template picker bound in the view is swapped when
            // this is replaced.
            set
            {
                mTemplateSelectViewModel = value;
                NotifyOfPropertyChange(() => TemplateSelectViewModel);
            }
        }

        #endregion Properties

        #region Private Methods

        // Store whatever settings we need.
        private void StoreSettings()
        {
            // Only six of the settings types are saved here. The parts list, rule coloring and
            // part properties sources get settings in the constructor but their template choices
            // are not written back. The order of the checks matters only if one settings type
            // derives from another.
            if (ExportSettings is ExportTubeDataSettings)
            {
                // These writes go to the static Default instance, which is the same object that
                // ExportSettings holds. The values are persisted right away by Save.
                ExportTubeDataSettings.Default.UseDefaultPrintTemplate = TemplateSelectViewModel.UseDefaultTemplate;
                ExportTubeDataSettings.Default.PrintTemplatePath = TemplateSelectViewModel.TemplatePath;
                // The orientation is stored as its enum name. The constructor hands that string
                // back to TemplateSelectViewModel unchanged.
                ExportTubeDataSettings.Default.PrintPageOrientation = TemplateSelectViewModel.Orientation.ToString();
                ExportTubeDataSettings.Default.Save();
            }
            else if (ExportSettings is ExportSectionProfilesSettings)
            {
                ExportSectionProfilesSettings.Default.UseDefaultPrintTemplate = TemplateSelectViewModel.UseDefaultTemplate;
                ExportSectionProfilesSettings.Default.PrintTemplatePath = TemplateSelectViewModel.TemplatePath;
                ExportSectionProfilesSettings.Default.PrintPageOrientation = TemplateSelectViewModel.Orientation.ToString();
                ExportSectionProfilesSettings.Default.Save();
            }
            else if (ExportSettings is ExportPropertiesSettings)
            {
                ExportPropertiesSettings.Default.UseDefaultPrintTemplate = TemplateSelectViewModel.UseDefaultTemplate;
                ExportPropertiesSettings.Default.PrintTemplatePath = TemplateSelectViewModel.TemplatePath;
                ExportPropertiesSettings.Default.PrintPageOrientation = TemplateSelectViewModel.Orientation.ToString();
                ExportPropertiesSettings.Default.Save();
            }
            else if (ExportSettings is ExportMarkupDimensions)
            {
                ExportMarkupDimensions.Default.UseDefaultPrintTemplate = TemplateSelectViewModel.UseDefaultTemplate;
                ExportMarkupDimensions.Default.PrintTemplatePath = TemplateSelectViewModel.TemplatePath;
                ExportMarkupDimensions.Default.PrintPageOrientation = TemplateSelectViewModel.Orientation.ToString();
                ExportMarkupDimensions.Default.Save();
            }
            else if (ExportSettings is ExportNotesSettings)
            {
                ExportNotesSettings.Default.UseDefaultPrintTemplate = TemplateSelectViewModel.UseDefaultTemplate;
                ExportNotesSettings.Default.PrintTemplatePath = TemplateSelectViewModel.TemplatePath;
                ExportNotesSettings.Default.PrintPageOrientation = TemplateSelectViewModel.Orientation.ToString();
                ExportNotesSettings.Default.Save();
            }
            else if (ExportSettings is ExportAnnotationsSettings)
            {
                ExportAnnotationsSettings.Default.UseDefaultPrintTemplate = TemplateSelectViewModel.UseDefaultTemplate;
                ExportAnnotationsSettings.Default.PrintTemplatePath = TemplateSelectViewModel.TemplatePath;
                ExportAnnotationsSettings.Default.PrintPageOrientation = TemplateSelectViewModel.Orientation.ToString();
                ExportAnnotationsSettings.Default.Save();
            }
        }

        #endregion Methods

        #region Public Methods

        #region Print

        // Get a configured data grid suitable for use with the Report Viewer.
        public DataGrid GetPrintTable(DataTable saveDataTable, CancellationTokenSource cancellationTokenSource)
        {
            // Create the data grid.
            DataGrid printTable = new DataGrid()
            {
                AutoGenerateColumns = true
            };

            // Need to populate the columns before populating the rows
            if (saveDataTable != null)
            {
                // Get the number of columns.
                var columnCount = saveDataTable.Columns.Count;

                // Process each save column
                for (var i = 0; i < columnCount; i++)
                {
                    // If the save task has been cancelled, return null.
                    if (cancellationTokenSource.IsCancellationRequested)
                        return null;

                    // Create a class to store column metadata.
                    var columnTag = new ExportPartsList.PartsListColumn
                    {
                        HorizontalTextAlignment = TextAlignment.Center,
                        IsResizable = false
                    };

                    // Decide on the borders
                    if (saveDataTable.ExtendedProperties.ContainsKey("ColumnsToResize")
                        && ((List<int>)saveDataTable.ExtendedProperties["ColumnsToResize"]).Contains(i))
                        columnTag.WidthWeight = 1;

                    // Create the actual column (not added to the grid yet because want the tag set first)
                    DataGridColumn column;
                    // Columns holding byte arrays are treated as images. The same test decides the
                    // cell conversion further down, so the column type and the cell value type
                    // stay matched.
                    if (saveDataTable.Columns[i].DataType == typeof(byte[]))
                    {
                        // Byte arrays are images, so show them using a templated column
                        var factory = new FrameworkElementFactory(typeof(Image));
                        // The factory sets no binding. The Image gets its source from outside this
                        // method, not from a column binding.
                        var template = new DataTemplate { VisualTree = factory };

                        // Create the column, the binding is done through the factory above!
                        column = new DataGridTemplateColumn
                        {
                            Header = saveDataTable.Columns[i].Caption,
                            SortMemberPath = saveDataTable.Columns[i].ColumnName,
                            CellTemplate = template
                        };
                    }
                    else
                    {
                        // Create the column, the binding is done through the ItemSource of the whole table
                        column = new DataGridTextColumn
                        {
                            Header = saveDataTable.Columns[i].Caption,
                            SortMemberPath = saveDataTable.Columns[i].ColumnName
                        };
                    }

                    // Attach the metadata, then add the column to the grid.
                    Tags.SetTag(column, columnTag);
                    // The tag is attached before the column is added, so the grid and the print
                    // helper always see a column that already has its metadata.
                    printTable.Columns.Add(column);
                }

                // Process each save row.
                foreach (DataRow row in saveDataTable.Rows)
                {
                    // If the save task has been cancelled, return null.
                    if (cancellationTokenSource.IsCancellationRequested)
                        return null;

                    // Add the new row - it is not bound directly to the save table or cells of that table...
                    ExportPartsList.PrintItemViewModel printRow = new ExportPartsList.PrintItemViewModel();

                    // Fill in the row's cells from the ones in this table row
                    for (var i = 0; i < columnCount; i++)
                    {
                        // If the save task has been cancelled, return null.
                        if (cancellationTokenSource.IsCancellationRequested)
                            return null;

                        // Get the cell value.
                        object cellObject = null;
                        // DBNull cells and NaN doubles are added as null rather than skipped. This
                        // keeps every row at exactly columnCount cells, aligned with the columns
                        // by index.
                        if (!Convert.IsDBNull(row[i]))
                        {
                            // Format the item as needed.
                            if (saveDataTable.Columns[i].DataType == typeof(double))
                            {
                                // The formatting of doubles is left to the table model. The grid
                                // receives a display string, not the raw number.
                                var d = (double)row[i];
                                if (!double.IsNaN(d))
                                    cellObject = mExportTableModel.FormatDoubleValue(d);
                            }
                            else
                            {
                                // Any other type is shown through ToString, so its formatting
                                // depends on the current culture.
                                if (saveDataTable.Columns[i].DataType == typeof(byte[]))
                                {
                                    // The image is created while the stream is still open. Once
                                    // the using block ends, the stream is disposed.
                                    using (var stream = new MemoryStream((byte[])row[i]))
                                        cellObject = ImageUtilities.CreateBitmapImageFromMemoryStream(stream);
                                }
                                else
                                    cellObject = row[i].ToString();
                            }
                        }

                        // Make our new row display
                        printRow.Columns.Add(cellObject);
                    }

                    // Add the row to the table.
                    printTable.Items.Add(printRow);
                }
            }

            // Add the export source as a tag (so we can tell what we are printing when the print helper uses us)
            printTable.Tag = mExportModel?.ExportDataSource;

            // If saveDataTable is null, this returns an empty grid with no columns, still tagged
            // with the data source. A cancel at any check returns null instead.
            return printTable;
        }

        // Get the filled-in page model for the export.
        public PageModel GetPageModel()
        {
            // Either load the supplied model...
            if (!TemplateSelectViewModel.UseDefaultTemplate)
                return TemplatesEditorUtilities.LoadPageModel(TemplateSelectViewModel.TemplatePath);

            // Or create an appropriate default model.
            return TemplatesEditorUtilities.GetDefaultTablePageModel(mExportModel.ExportDataSource);
        }

        #endregion Print

        // Handle the export.
        public async void ExportAsync()
        {
            // Store the current settings.
            StoreSettings();

            // Create the objects we need.
            PageModel pageModel = null;
            // These stay null when options are hidden. Export then receives a null page model and
            // null content.
            Dictionary<string, object> content = null;
            var cancellationTokenSource = new CancellationTokenSource();

            // Declare some values to get back from the task that we do first.
            ErrorData errorData = default(ErrorData);
            // This stays false unless Export runs. Every early return inside the worker therefore
            // counts as "not exported".
            bool exportResult = false;

            // Execute on a worker thread.
            await TaskUtilities.ExecuteWithBusyIndicatorAsync(
                mEvents,
                () =>
                {
                    // Tell the user we started.
                    mEvents.PublishOnUIThread(new ProcessingMessageMessage(string.Format("{0}...", Application.Current.TryFindResource("PreparingToExport"))));

                    // Only get these if showing options.
                    if (mExportModel.ShowOptions)
                    {
                        // ...Get the page model...
                        pageModel = GetPageModel();

                        // ...Get the content items...
                        content = mDocumentViewModel.GetContentByTypeNameForPrint(!pageModel.HasCADModel);
                    }

                    // The busy indicator was given this token source. A cancel that arrives while
                    // the page model and content are being gathered stops the work here, before
                    // the table data is built.
                    if (cancellationTokenSource.IsCancellationRequested)
                        return;

                    // ...Get the data to be saved...
                    var saveDataTable = mExportTableModel.GetSaveDataTable(cancellationTokenSource);

                    // Tell the user that we are about to export the workspace.
                    mEvents.PublishOnUIThread(new ProcessingMessageMessage(string.Format(string.Format("{0}...", Application.Current.TryFindResource("ExportingDocument")), mExportModel.SavePath)));

                    // This is the last check before the export writes anything. Once Export
                    // starts, cancellation depends only on the token passed into it.
                    if (cancellationTokenSource.IsCancellationRequested)
                        return;

                    // ...Then export the content.
                    exportResult = mExportModel.Export(saveDataTable, pageModel, content, out errorData, cancellationTokenSource);
                },
                Application.Current.TryFindResource("Export").ToString(),
                true,
                cancellationTokenSource,
                true);

            // If the save failed, tell the user.
            if (!exportResult && !errorData.IsEmpty)
                SpinFire.Controls.MessageBox.MessageBox.Show(errorData);

            // At the end - make sure we weren't cancelled
            if (!cancellationTokenSource.IsCancellationRequested)
                TryClose();
        }

        // Handle the preview.
        public async void PreviewAsync()
        {
            // Store the current settings.
            StoreSettings();

            // Create a cancel source for the task.
            var cancellationTokenSource = new CancellationTokenSource();

            // This is the object that will hold the print table we create.
            DataGrid printTable = null;

            // The content items for the page.
            Dictionary<string, object> content = null;

            // Execute on a worker thread.
            await TaskUtilities.ExecuteWithBusyIndicatorAsync(
                mEvents,
                () =>
                {
                    // Tell the user we are starting
                    mEvents.PublishOnUIThread(new ProcessingMessageMessage(string.Format("{0} '{1}'...", Application.Current.TryFindResource("PreparingPrintPreview"), DisplayName)));

                    // Get the content items for the page
                    content = mDocumentViewModel.GetContentByTypeNameForPrint(true);

                    // Get the underlying table modeled.
                    var saveDataTable = mExportTableModel.GetSaveDataTable(cancellationTokenSource);

                    // Create the print table.
                    printTable = TaskUtilities.ExecuteOnUIThread(() => GetPrintTable(saveDataTable, cancellationTokenSource));
                },
                Application.Current.TryFindResource("PrintPreview").ToString(),
                true,
                cancellationTokenSource,
                true);

            // Make sure we didn't cancel it
            if (!cancellationTokenSource.IsCancellationRequested)
            {
                // Show the dialog
                mWindowManager.ShowDialog(
                    new PrintPreviewViewModel(mDocumentViewModel, DataSourceDisplayName, content, mDocumentViewModel.InteractiveCanvas.GraphicsModel, null,
                        printTable, ExportSettings) { DisplayName = $@"{Application.Current.TryFindResource("PrintPreview")} - {DataSourceDisplayName}" });
            }
        }

        #endregion Public Methods

        #region Class Constructors

        /// <summary>
        /// Initializes a new instance of the ExportTableDataViewModel class.
        /// </summary>
        /// <param name="exportModel">The model containing data about the file to be exported.</param>
        /// <param name="documentViewModel">The document being exported.</param>
        /// <param name="exportTableModel">The underlying model.</param>
        /// <param name="events">The event aggregator.</param>
        /// <param name="windowManager">The window manager.</param>
        public ExportTableDataViewModel(IEventAggregator events, IWindowManager windowManager, DocumentViewModel documentViewModel, IExportTableModel exportTableModel,
            ExportDataTableBaseModel exportModel = null)
        {
            // Note events to Subscribe our view to.
            mEvents = events;
            // Subscribing passes this instance to the event aggregator. How long that reference is
            // kept is up to the aggregator.
            mEvents.Subscribe(this);

            // Take the window manager, used to display some dialogs.
            mWindowManager = windowManager;

            // Take the document view model for future use.
            mDocumentViewModel = documentViewModel;

            // Take the underlying model that manages the data table whose contents must be exported.
            mExportTableModel = exportTableModel;

            // Take the model that contains data on how to export the table.
            mExportModel = exportModel;

            // Set up the export settings, based on them...
            if (mExportModel != null)
                switch (mExportModel.ExportDataSource)
                {
                    // Any data source not listed here leaves mExportSettings null. Then no
                    // TemplateSelectViewModel is created, and StoreSettings and GetPageModel would
                    // dereference null.
                    case TableModel.DataSource.Properties:
                        mExportSettings = ExportPropertiesSettings.Default;
                        break;
                    case TableModel.DataSource.MarkupDimensions:
                        mExportSettings = ExportMarkupDimensions.Default;
                        break;
                    case TableModel.DataSource.Notes:
                        mExportSettings = ExportNotesSettings.Default;
                        break;
                    case TableModel.DataSource.Tube:
                        mExportSettings = ExportTubeDataSettings.Default;
                        break;
                    case TableModel.DataSource.SectionProfiles:
                        mExportSettings = ExportSectionProfilesSettings.Default;
                        break;
                    case TableModel.DataSource.PartsList:
                        mExportSettings = ExportPartsListSettings.Default;
                        break;
                    case TableModel.DataSource.Annotations:
                        mExportSettings = ExportAnnotationsSettings.Default;
                        break;
                    case TableModel.DataSource.RuleBasedColoringResults:
                        mExportSettings = ExportRuleBasedColoringResultsSettings.Default;
                        break;
                    case TableModel.DataSource.PartPropertiesCharts:
                        mExportSettings = ExportPartPropertiesChartsSettings.Default;
                        break;
                }

            // Fire up the template stuff
            if (ExportSettings != null)
            {
                // Reads the flag through the indexer by property name, so any of the settings
                // classes works here as long as it defines a property of that name. If parsing
                // fails, v stays false, which means the saved template path is used instead of the
                // default template.
                bool.TryParse(ExportSettings[nameof(ExportPropertiesSettings.Default.UseDefaultPrintTemplate)].ToString(), out var v);
                // The indexer returns object, so "as string" gives null when the stored value is
                // missing or not a string. The template picker then receives null rather than
                // throwing.
                TemplateSelectViewModel = new TemplateSelectViewModel(ExportSettings[nameof(ExportPropertiesSettings.Default.PrintTemplatePath)] as string, v,
                    ExportSettings[nameof(ExportPropertiesSettings.Default.PrintPageOrientation)] as string);
            }
        }

        #endregion Class Constructors
    }
    #endregion Class ExportTableDataViewModel
}
