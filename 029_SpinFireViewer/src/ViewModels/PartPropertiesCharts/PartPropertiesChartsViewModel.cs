/*
 * Shows the part properties of the open 3D document's assembly in a DataGrid next to a set of
 * chart view models, and keeps the selection in step across the grid, the 3D assembly browser and
 * the chart data provider. Loading the view starts a busy-indicator action that fills the shared
 * chart data provider from the scene's parts, attaches the selection handlers and then creates and
 * registers one view model per ChartType. The data provider owns the parts table, the current
 * chart type and the selection, and every view model here reads from it. One
 * CancellationTokenSource is shared by all busy-indicator actions. A counter decides when the
 * three selection handlers are attached or detached, so that a change pushed to one side does not
 * echo back. Copy and Export act on either the table or the current chart, depending on
 * CurrentExportSelectionType.
 */
namespace SpinFire.Viewer.ViewModels.PartPropertiesCharts
{
    using System.Threading;
    using System.Threading.Tasks;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Data;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.ComponentModel;
    using System.Windows.Interop;
    using System.Windows.Threading;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Drawing;
    using Microsoft.Win32;
    using Caliburn.Micro;
    using SpinFire.Common.MinimizableWindow;
    using SpinFire.Common.Interfaces;
    using SpinFire.Common.Managers;
    using SpinFire.Common.Models.TemplatesEditor;
    using SpinFire.Common.ViewModels;
    using SpinFire.Common.Services;
    using SpinFire.Common.Utilities;
    using SpinFire.Common.Messages;
    using SpinFire.Controls.Utilities;
    using SpinFire.Controls.FileFolderPicker;
    using SpinFire.Controls.TreeListView;
    using SpinFire.Graphics;
    using SpinFire.Graphics.Interfaces;
    using SpinFire.Graphics.Models;
    using SpinFire.Graphics.Models.Export;
    using SpinFire.Graphics.Models.Assembly;
    using SpinFire.Graphics.Messages;
    using SpinFire.UI.Graphics.Models.PartPropertiesCharts;
    using SpinFire.UI.Options.Models;
    using SpinFire.Viewer.Interfaces;
    using SpinFire.Viewer.Messages;
    using SpinFire.Viewer.ViewModels.Assembly;
    using SpinFire.Viewer.Providers;
    using SpinFire.Viewer.Views.PartPropertiesCharts;

    /// <summary>
    /// A Caliburn Screen shown as its own window. It handles length, weight, language and theme
    /// messages, and implements IExportTableModel so the table export can read the grid through
    /// GetSaveDataTable.
    /// </summary>
    public class PartPropertiesChartsViewModel : Screen, IDisposable, IHandle<LengthUnitMessage>, IHandle, IHandle<WeightUnitMessage>, IHandle<UpdateLanguageMessage>, IHandle<UpdateThemeMessage>, SpinFire.Graphics.Interfaces.IExportTableModel
    {
        #region Variables

        /// <summary>
        /// Chooses whether Copy and Export work on the grid's table or on an image of the chart
        /// shown now.
        /// </summary>
        public enum ExportSelectionType
        {
            Properties,
            Chart,
        }

        /// <summary>
        /// Formats with at most two decimals and drops trailing zeros, in the current culture:
        /// 3.14159 gives "3.14", 2.5 gives "2.5" and 2.0 gives "2".
        /// </summary>
        private const string FormattingStringForDisplay = "{0:0.##}";
        /// <summary>
        /// Passed to the chart data provider as its MaximumCategorySeriesElements when the provider
        /// is created.
        /// </summary>
        private const int MaximumCategorySeriesElementCount = 16;
        private const int NoDuration = -1;

        private readonly Document3DBrowserViewModel document3DBrowserViewModel;
        private readonly IEventAggregator events;
        /// <summary>
        /// A private aggregator, separate from the application-wide events, used only to drive this
        /// dialog's busy indicator.
        /// </summary>
        private readonly IEventAggregator busyIndicatorEvents;
        private readonly Graphics3DModel graphics3DModel;
        private readonly IChartDataProvider chartDataProvider;
        private readonly IChartDisplaySettingsProvider chartDisplaySettingsProvider;
        private readonly SelectPropertiesViewModel selectPropertiesViewModel;

        /// <summary>
        /// Static, so it is shared by all instances. OpenPartPropertiesChartsDialog sets it before
        /// the window is shown, and OnViewLoaded and SelectProperties read it.
        /// </summary>
        private static ICustomMainWindowManager windowManager;

        private int partRowIndex;
        /// <summary>
        /// Null until SeedEmptyChartViewModels fills it. SelectedChart, and so the language, copy
        /// and export paths, index into it by the provider's current chart type.
        /// </summary>
        private Dictionary<ChartType, BaseChartViewModel> chartTypesToChartViewModelDictionary;
        /// <summary>
        /// Backing field of ShowPhysicalProperties. When it is false, length and weight unit
        /// messages are ignored.
        /// </summary>
        private bool physicalProperties;
        private bool allowColumnHeaderSelection;
        private DataGrid gridView;
        private ObservableCollection<DataRowView> selectedItemsList;
        /// <summary>
        /// The window that hosts the view, found on load. SetChartToTopmost toggles its Topmost
        /// flag around busy actions.
        /// </summary>
        private Window relatedWindow = null;
        private MinimizableWindowWrapper minimizableWindowWrapper;

        /// <summary>
        /// Shared by every busy-indicator action and by provider initialization. It is replaced
        /// after a cancelled physical-properties update, and cancelled, disposed and set to null in
        /// Dispose.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;

        private bool disposed;

        /// <summary>
        /// Localized display name for each chart type, rebuilt on seeding and on a language change.
        /// </summary>
        private Dictionary<ChartType, string> chartTypeNamesByType;
        private ExportSelectionType currentSelectionType;
        private PieChartViewModel pieChartViewModel;
        private DoughnutChartViewModel doughnutChartViewModel;
        private BarChartViewModel barChartViewModel;
        private ColumnChartViewModel columnChartViewModel;
        private ColumnBreakdownChartViewModel columnBreakdownChartViewModel;
        private StackedColumnChartViewModel stackedColumnChartViewModel;
        private ScatterChartViewModel scatterChartViewModel;
        private BubbleChartViewModel bubbleChartViewModel;
        private HeatMapChartViewModel heatMapChartViewModel;

        #endregion //Variables

        #region Properties

        /// <summary>
        /// Assigned once in the constructor. The same instance is handed to every chart view model,
        /// so all of them report through the dialog's own indicator.
        /// </summary>
        public BusyIndicatorViewModel BusyIndicatorPartPropertiesChartsViewModel { get; } = null;

        /// <summary>
        /// Read when a busy action starts, to build its message as the resource text plus "...".
        /// Callers set it just before each run, and a run with no new key reuses the previous one.
        /// </summary>
        public string BusyIndicatorMessageResourceKey { get; set; }

        /// <summary>
        /// Assigned once during initialization, before SubscribeToGridHandling attaches
        /// SelectedItemsListChanged to the current instance. Assigning a new collection later would
        /// not move that handler.
        /// </summary>
        public ObservableCollection<DataRowView> SelectedItemsList { get => selectedItemsList; set { selectedItemsList = value; NotifyOfPropertyChange(() => SelectedItemsList); } }

        public Dictionary<ChartType, string> ChartTypeNamesByType { get => chartTypeNamesByType; private set => chartTypeNamesByType = value; }

        public ChartType CurrentChartType
        {
            get => chartDataProvider.CurrentChartType;
            // When the type changes, the provider update, the change notification and the
            // retranslation all run inside a busy action. The stacked column refresh below sits
            // outside that check, so it runs even when the value is set again unchanged.
            set
            {
                if (chartDataProvider.CurrentChartType != value)
                {
                    this.BusyIndicatorMessageResourceKey = "Updating";
                    this.RunWithBusyIndicatorAsync(delegate
                    {
                        this.chartDataProvider.CurrentChartType = value;
                        NotifyOfPropertyChange(() => CurrentChartType);
                        this.SelectedChart?.UpdateTranslations();
                    });
                }
                //We refresh it as soon as the user changes the current Chart to StackedColumnChart
                if (value == ChartType.StackedColumnChart)
                {
                    this.StackedColumnChartViewModel.RefreshStackedColumnChart();
                }
            }
        }

        public int PartRowIndex 
        {
            get => partRowIndex;
            set 
            {
                partRowIndex = value;
                NotifyOfPropertyChange(() => PartRowIndex);
            }
        }

        public DataTable PartsDataTable { get => chartDataProvider.PartsDataTable; }

        /// <summary>
        /// Resolves the chart view model for the provider's current chart type. It throws a
        /// KeyNotFoundException while the dictionary is still null or lacks that type.
        /// </summary>
        public BaseChartViewModel SelectedChart { get => chartTypesToChartViewModelDictionary[chartDataProvider.CurrentChartType]; }

        #region Chart Properties

        public ExportSelectionType CurrentExportSelectionType { get => currentSelectionType; set => currentSelectionType = value; }

        public PieChartViewModel PieChartViewModel { get => pieChartViewModel; set => pieChartViewModel = value; }

        public DoughnutChartViewModel DoughnutChartViewModel { get => doughnutChartViewModel; set => doughnutChartViewModel = value; }

        public BarChartViewModel BarChartViewModel { get => barChartViewModel; set => barChartViewModel = value; }

        public ColumnChartViewModel ColumnChartViewModel { get => columnChartViewModel; set => columnChartViewModel = value; }

        public ColumnBreakdownChartViewModel ColumnBreakdownChartViewModel { get => columnBreakdownChartViewModel; set => columnBreakdownChartViewModel = value; }

        public StackedColumnChartViewModel StackedColumnChartViewModel { get => stackedColumnChartViewModel; set => stackedColumnChartViewModel = value; }

        public ScatterChartViewModel ScatterChartViewModel { get => scatterChartViewModel; set => scatterChartViewModel = value; }

        public BubbleChartViewModel BubbleChartViewModel { get => bubbleChartViewModel; set => bubbleChartViewModel = value; }

        public HeatMapChartViewModel HeatMapChartViewModel { get => heatMapChartViewModel; set => heatMapChartViewModel = value; }
        #endregion Chart Properties

        #region Property for Binding

        public bool ShowPhysicalProperties
        {
            get 
            { 
                return physicalProperties; 
            }
            // Setting the same value does nothing. Any real change rebuilds the parts table before
            // the notification is raised, and a cancelled rebuild later flips the field back.
            set
            {
                if (value == physicalProperties)
                {
                    return;
                }

                physicalProperties = value;
                this.UpdatePhysicalPropertiesAsync();

                this.NotifyOfPropertyChange(() => ShowPhysicalProperties);
            }
        }

        public AssemblyBranchItemModel[] AssemblyItemPartModels
        {
            // Each read queries the scene again and returns a new array of the parts' branch
            // models.
            get
            {
                List<AssemblyItemModel> assemblyItemModels = new List<AssemblyItemModel>();
                this.graphics3DModel.Scene.GetPartsForCharts(ref assemblyItemModels);
                return assemblyItemModels.Select(i => i.AssemblyBranchItemModel).ToArray();
            }
        }
        #endregion Property for Binding

        #region Flags

        /// <summary>
        /// Read from the parts table's extended properties under "ColumnsToTranslate". It is null
        /// when there is no table or the entry is missing or is not a List&lt;string&gt;.
        /// </summary>
        public List<string> ColumnsToTranslate { get => chartDataProvider.PartsDataTable?.ExtendedProperties["ColumnsToTranslate"] as List<string>; }

        #region flags for grid handling
        /// <summary>
        /// Counts pending subscriptions. Subscribe adds 1 and attaches the handlers when the result
        /// is above 0; Unsubscribe takes 1 away and detaches them at 0 or below. Nested pairs keep
        /// the handlers detached until the outer pair ends: from 1, the outer Unsubscribe gives 0
        /// and the inner one -1, the inner Subscribe gives 0 and attaches nothing, and the outer
        /// Subscribe gives 1 and attaches them again.
        /// </summary>
        private long gridSelectionSuppresionCount;
        #endregion flags for grid handling
        #endregion Flags

        #endregion Properties

        #region Overrides
        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);

            // The view must be a PartPropertiesChartsView, or the cast throws. The static
            // windowManager must already be set by OpenPartPropertiesChartsDialog.
            this.minimizableWindowWrapper = new MinimizableWindowWrapper((PartPropertiesChartsView)view, windowManager.MinimizableWindowsHandler, events);

            // retrieving the related window for settting the window on top of all another windows.
            if (this.GetView() is DependencyObject dependencyObject)
            {
                // Found before initialization starts, so the Topmost toggling in
                // RunWithBusyIndicatorAsync has a window to act on.
                relatedWindow = Window.GetWindow(dependencyObject);
            }

            // Initialization runs under the busy indicator with the shared token, so cancelling it
            // from the indicator closes the dialog.
            this.RunWithBusyIndicatorAsync(this.ActionInInitializationForPartPropertiesCharts, this.cancellationTokenSource);
        }
        #endregion

        #region Constructors
        #region Public Constructors
        public PartPropertiesChartsViewModel(IEventAggregator events, Document3DBrowserViewModel document3DBrowserViewModel)
        {
            this.events = events;
            // Subscribing here means unit, language and theme messages arrive from construction
            // on, before the view has loaded.
            this.events.Subscribe(this);

            this.busyIndicatorEvents = new EventAggregator();
            this.document3DBrowserViewModel = document3DBrowserViewModel;
            // The provider created here is the single data source shared with
            // SelectPropertiesViewModel and with every chart view model made later.
            this.chartDataProvider = new ChartDataProvider<ChartDisplayPartModel>() { MaximumCategorySeriesElements = MaximumCategorySeriesElementCount };
            this.graphics3DModel = this.document3DBrowserViewModel.Document3DViewModel.Interactive3DCanvas.Graphics3DModel;
            this.chartDisplaySettingsProvider = new ChartDisplaySettingsProvider();
            this.BusyIndicatorMessageResourceKey = "PreparingPartPropertiesCharts";
            this.BusyIndicatorPartPropertiesChartsViewModel = new BusyIndicatorViewModel(this.busyIndicatorEvents, true);
            this.CurrentExportSelectionType = ExportSelectionType.Properties;
            this.selectPropertiesViewModel = new SelectPropertiesViewModel(this.chartDataProvider, this);
            cancellationTokenSource = new CancellationTokenSource();
            // One telemetry event is tracked and flushed each time a dialog is constructed, tagged
            // with the model's telemetry id.
            TelemetryManager.TrackEvent(TelemetryManager.PartPropertiesChart, this.graphics3DModel.TelemetryId);
            TelemetryManager.Flush();
        }

        ~PartPropertiesChartsViewModel()
        {
            // Finalization passes false, so only the disposed flag is set and no managed object is
            // touched.
            this.Dispose(false);
        }
        #endregion Public Constructors
        #endregion Constructors

        #region Methods

        #region Public Methods

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        public static void OpenPartPropertiesChartsDialog(ICustomMainWindowManager windowManager, IEventAggregator events, Document3DBrowserViewModel document3DBrowserViewModel)
        {
            PartPropertiesChartsViewModel.windowManager = windowManager;
            // The window title comes from the "PartPropertiesCharts" resource; if that resource is
            // missing, ToString on null throws a NullReferenceException.
            windowManager.ShowWindow(new PartPropertiesChartsViewModel(events, document3DBrowserViewModel) { DisplayName = Application.Current.TryFindResource("PartPropertiesCharts").ToString() });
        }

        public DataTable GetSaveDataTable(CancellationTokenSource cancellationTokenSource = null)
        {
            // Built on the UI thread because it reads the live DataGrid. A cancellation at any
            // column or row returns null, and the DataSource tag below is then skipped.
            DataTable dataTable = TaskUtilities.ExecuteOnUIThread(delegate
            {
                DataTable dataTable = new DataTable { Locale = System.Globalization.CultureInfo.CurrentCulture };
                Dictionary<string, int> columnsMapping = new Dictionary<string, int>();
                // Columns are walked by display index, so the output follows the order the user
                // sees on screen. Columns that are not Visible, such as the hidden IsSelected
                // column, are left out.
                for (int i = 0; i < this.gridView.Columns.Count; i++)
                {
                    if (cancellationTokenSource is not null && cancellationTokenSource.IsCancellationRequested)
                    {
                        return null;
                    }

                    DataGridColumn column = this.gridView.ColumnFromDisplayIndex(i);
                    if (column.Visibility == Visibility.Visible)
                    {
                        string key = column.Header.ToString();
                        // Headers listed in ColumnsToTranslate get the resource text as caption,
                        // falling back to the key. Other headers keep the key, and the column name
                        // is always the raw header.
                        object obj = (this.ColumnsToTranslate.Contains(key) ? (Application.Current.TryFindResource(key) ?? key) : key);
                        string valueTranslated = obj as string;
                        DataColumn dataColumn = new DataColumn {ColumnName = key, Caption = valueTranslated};
                        dataTable.Columns.Add(dataColumn);
                        // Maps each header to its position in Columns, not its display position,
                        // and that position indexes the row's ItemArray. If Mass is dragged before
                        // Name, Mass comes first in the output, yet its cells are still read at
                        // Mass's original position. Two columns with the same header would make
                        // Add throw.
                        columnsMapping.Add(key, this.gridView.Columns.IndexOf(column));
                    }
                }
                // Rows come from the grid's current items, so the sort order of the grid's view
                // carries into the result.
                foreach (DataRowView dataRowView in this.gridView.ItemContainerGenerator.Items)
                {
                    if (cancellationTokenSource is not null && cancellationTokenSource.IsCancellationRequested)
                    {
                        return null;
                    }

                    DataRow dataRow = dataTable.NewRow();
                    for (int j = 0; j < dataTable.Columns.Count; j++)
                    {
                        dataRow[j] = dataRowView.Row.ItemArray[columnsMapping[dataTable.Columns[j].ColumnName]];
                    }
                    dataTable.Rows.Add(dataRow);
                }
                return dataTable;
            });
            dataTable?.ExtendedProperties.Add("DataSource", TableModel.DataSource.PartPropertiesCharts);
            return dataTable;
        }

        public string FormatDoubleValue(double value)
        {
            // Uses FormattingStringForDisplay, so 12.345 becomes "12.35".
            return string.Format(FormattingStringForDisplay, value);
        }

        #region Public Methods invoked by user
        public void Copy()
        {
            if (this.CurrentExportSelectionType == ExportSelectionType.Properties)
            {
                CopyPartProperties();
            }
            else
            {
                CopyCurrentChart();
            }
        }

        public void Export()
        {
            if (this.CurrentExportSelectionType == ExportSelectionType.Properties)
            {
                this.ExportTable();
            }
            else
            {
                this.ExportCurrentChart();
            }
        }

        public void Close()
        {
            // The property selection dialog is closed before this screen closes.
            this.selectPropertiesViewModel.CloseSelection();

            this.TryClose();
        }

        public void SelectProperties()
        {
            SelectPropertiesViewModel.OpenSelectPropertiesSystemDialog(windowManager, this.selectPropertiesViewModel);
        }

        public void GridLoaded(DataGrid source)
        {
            this.gridView = source;
        }

        public void AutoGeneratedColumns(DataGrid source)
        {
            // Runs each time the grid regenerates its columns, including after UpdateDataGrid
            // resets ItemsSource. It clears the row selection, allows pushing selection to the 3D
            // browser, hides the IsSelected column and rebuilds the column visibility checklist
            // from the new columns.
            this.gridView = source;

            if (this.gridView != null)
            {
                this.gridView.SelectedIndex = -1; // Reset the selection on the grid
                this.allowColumnHeaderSelection = true;
                this.HidePartIdentifierAndVisibilityColumns();
                this.selectPropertiesViewModel.PopulateColumnVisibilityChecklist(this.gridView.Columns);
            }
        }

        public void DataGridAutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            // Only the Color column gets the "ColoredCell" style. FindResource throws if the grid
            // cannot resolve that key.
            if (e.PropertyName == "Color")
            {
                e.Column.CellStyle = (sender as DataGrid)?.FindResource("ColoredCell") as Style;
            }
        }

        #endregion Public Methods invoked by user

        #region Public Methods inherited from Screen
        protected override void OnActivate()
        {
            base.OnActivate();

            // Graphics toolbar buttons stay disabled while this screen is active, and OnDeactivate
            // enables them again.
            this.events.PublishOnUIThread(new DisableToolBarGraphicsButtonsMessage(true));
        }

        protected override void OnDeactivate(bool close)
        {
            // Drops the application message subscription and one level of grid handling before the
            // base deactivation runs.
            this.events.Unsubscribe(this);
            this.UnsubcribeGridHandling();

            base.OnDeactivate(close);

            this.events.PublishOnUIThread(new DisableToolBarGraphicsButtonsMessage(false));
        }

        public virtual void OnKeyDown(KeyEventArgs e)
        {
            // Key presses go to the 3D document view model.
            this.document3DBrowserViewModel.Document3DViewModel.OnKeyDown(e);
        }

        #endregion

        #region Public Methods from Interface IHandle<>

        public void Handle(LengthUnitMessage message)
        {
            // Only a table that shows physical properties is rebuilt on a length unit change.
            if (!this.physicalProperties)
            {
                return;
            }

            this.UpdatePhysicalPropertiesAsync();
        }

        public void Handle(WeightUnitMessage message)
        {
            // Same rule as for length units: without physical properties a weight unit change is
            // ignored.
            if (!this.physicalProperties)
            {
                return;
            }

            this.UpdatePhysicalPropertiesAsync();
        }

        public void Handle(UpdateLanguageMessage message)
        {
            // Throws if the "PartPropertiesCharts" resource is missing, the same as when the
            // dialog opens.
            this.DisplayName = Application.Current.TryFindResource("PartPropertiesCharts").ToString();
            this.InitializeChartTypeNamesTranslations();

            // Since the DataTable is just a link to the CHART's Original one, we save which columns the user has selected to be displayed and then we put them
            // back after the change of language using the SelectPropertiesViewModel's methods
            List<bool> currentSelection = selectPropertiesViewModel.GetCurrentColumnVisibility();

            // Force regeneration of DataGrid
            PartPropertiesChartsViewModel.UpdateDataGrid(this.gridView);

            this.NotifyOfPropertyChange(() => ChartTypeNamesByType);
            this.NotifyOfPropertyChange(() => CurrentChartType);
            // Needs the chart dictionary to be seeded, so it relies on initialization having
            // finished.
            this.SelectedChart.UpdateLanguage();

            // Putting back the user selection
            selectPropertiesViewModel.UpdateAfterLanguageChange(currentSelection);
        }

        public void Handle(UpdateThemeMessage message)
        {
            // Only the display settings provider is updated; the charts read their settings
            // through it.
            this.chartDisplaySettingsProvider.UpdateThemeSettings();
        }
        #endregion Public Methods from Interface IHandle<>

        #endregion Public Methods

        #region Private Methods
        #region App Windows Management Methods

        private void SetChartToTopmost(bool topmost)
        {
            // Does nothing if no hosting window was found on load.
            if (this.relatedWindow != null)
            {
                this.relatedWindow.Topmost = topmost;
            }
        }
        #endregion App Windows Management Methods

        #region Chart Types related methods
        private void InitializeChartTypeNamesTranslations()
        {
            // One entry per ChartType value, looked up as a resource named after the enum member.
            // A missing resource makes ToString on null throw.
            this.ChartTypeNamesByType = Enum.GetValues(typeof(ChartType)).Cast<ChartType>().ToDictionary(x => x, x => Application.Current.TryFindResource(x.ToString()).ToString());
        }

        // --------------- Seeding empty Chart related methods and property
        private void SeedEmptyChartViewModels()
        {
            // If cancellation is seen here, the method returns with the dictionary still null and
            // no current chart type set.
            this.CreateChartViewModels();
            if (this.cancellationTokenSource.IsCancellationRequested) { return; }

            this.InitializeChartTypeNamesTranslations();

            // Exactly one view model per chart type. If the provider's current type had no entry,
            // SelectedChart would throw.
            this.chartTypesToChartViewModelDictionary = new Dictionary<ChartType, BaseChartViewModel>
            {
                { ChartType.PieChart, this.PieChartViewModel },
                { ChartType.DoughnutChart, this.DoughnutChartViewModel },
                { ChartType.BarChart, this.BarChartViewModel },
                { ChartType.ColumnChart, this.ColumnChartViewModel },
                { ChartType.ColumnBreakdownChart, this.ColumnBreakdownChartViewModel },
                { ChartType.StackedColumnChart, this.StackedColumnChartViewModel },
                { ChartType.ScatterChart, this.ScatterChartViewModel },
                { ChartType.BubbleChart, this.BubbleChartViewModel },
                { ChartType.HeatMapChart, this.HeatMapChartViewModel }
            };

            foreach (var chartViewModel in this.chartTypesToChartViewModelDictionary.Values)
            {
                // Each chart gets the dialog's busy indicator, the application events and the
                // Topmost callback, so it can show progress above its own rendering.
                chartViewModel.BusyIndicator = this.BusyIndicatorPartPropertiesChartsViewModel;
                chartViewModel.Events = this.events;
                chartViewModel.SetToTopmost = this.SetChartToTopmost;
            }

            // Pie is the default chart after seeding. It is set on the provider directly, so the
            // setter's busy action and the stacked refresh do not run.
            this.chartDataProvider.CurrentChartType = ChartType.PieChart;
        }

        private void CreateChartViewModels()
        {
            // Cancellation is checked after each construction. Once it is seen, the remaining
            // chart properties stay null and SeedEmptyChartViewModels returns too.
            this.PieChartViewModel = new PieChartViewModel(this.chartDataProvider, this.chartDisplaySettingsProvider);
            if (this.cancellationTokenSource.IsCancellationRequested) { return; }

            this.DoughnutChartViewModel = new DoughnutChartViewModel(this.chartDataProvider, this.chartDisplaySettingsProvider);
            if (this.cancellationTokenSource.IsCancellationRequested) { return; }

            this.BarChartViewModel = new BarChartViewModel(this.chartDataProvider, this.chartDisplaySettingsProvider);
            if (this.cancellationTokenSource.IsCancellationRequested) { return; }

            this.ColumnChartViewModel = new ColumnChartViewModel(this.chartDataProvider, this.chartDisplaySettingsProvider);
            if (this.cancellationTokenSource.IsCancellationRequested) { return; }

            this.ColumnBreakdownChartViewModel = new ColumnBreakdownChartViewModel(this.chartDataProvider, this.chartDisplaySettingsProvider);
            if (this.cancellationTokenSource.IsCancellationRequested) { return; }

            this.StackedColumnChartViewModel = new StackedColumnChartViewModel(this.chartDataProvider, this.chartDisplaySettingsProvider);
            if (this.cancellationTokenSource.IsCancellationRequested) { return; }

            this.ScatterChartViewModel = new ScatterChartViewModel(this.chartDataProvider, this.chartDisplaySettingsProvider);
            if (this.cancellationTokenSource.IsCancellationRequested) { return; }

            this.BubbleChartViewModel = new BubbleChartViewModel(this.chartDataProvider, this.chartDisplaySettingsProvider);
            if (this.cancellationTokenSource.IsCancellationRequested) { return; }

            this.HeatMapChartViewModel = new HeatMapChartViewModel(this.chartDataProvider, this.chartDisplaySettingsProvider);
        }
        #endregion Chart Types related methods

        #region Methods for DataGrid Selection Handling
        private void HandleGridSelectionChangedByUser(object sender, SelectionChangedEventArgs<AssemblyItemViewModel> e)
        {
            // This handler is attached to the 3D browser's SelectionChanged. It does nothing until
            // the grid exists.
            if (this.gridView == null || e == null)
            {
                return;
            }

            SeparateItemsByAddedOrNot(e, out List<AssemblyItemModel> addedSelectableAssemblyPartModels, out List<AssemblyItemModel> removedSelectableAssemblyPartModels);

            // Check to prevent duplicate event triggers from other selection changes 
            if (addedSelectableAssemblyPartModels.Any() || removedSelectableAssemblyPartModels.Any())
            {
                // Handlers are detached while the provider is updated. The provider's
                // SelectionUpdated would not reach this class here, so the grid and browser
                // refresh is called directly. Because the counter nests, the inner Unsubscribe and
                // Subscribe inside that call do not attach the handlers again too early.
                this.UnsubcribeGridHandling();
                this.chartDataProvider.UpdateSelectedItems(addedSelectableAssemblyPartModels, removedSelectableAssemblyPartModels);
                this.HandleSelectionUpdatedByOtherSource(null, null);
                this.SubscribeToGridHandling();
            }

            // Splits the event into added and removed models, keeping only selectable assembly
            // parts. A null or empty side gives an empty list.
            static void SeparateItemsByAddedOrNot(SelectionChangedEventArgs<AssemblyItemViewModel> e, out List<AssemblyItemModel> added, out List<AssemblyItemModel> removed)
            {
                added = new List<AssemblyItemModel>();
                removed = new List<AssemblyItemModel>();

                if ((e.AddedItems != null) && e.AddedItems.Any())
                {
                    added.AddRange(e.AddedItems.Where(i => i.AssemblyItemModel.IsSelectableAssemblyPart).Select(i => i.AssemblyItemModel));
                }

                if ((e.RemovedItems != null) && e.RemovedItems.Any())
                {
                    removed.AddRange(e.RemovedItems.Where(i => i.AssemblyItemModel.IsSelectableAssemblyPart).Select(i => i.AssemblyItemModel));
                }
            }
        }

        private static void UpdateDataGrid(DataGrid gridToUpdateSource)
        {
            if (gridToUpdateSource is null)
            {
                return;
            }

            var currentItemList = gridToUpdateSource.ItemsSource;
            gridToUpdateSource.ItemsSource = null;
            gridToUpdateSource.ItemsSource = currentItemList;
        }

        #endregion Methods for DataGrid Selection Handling

        #region Export Methods
        /// <summary>
        /// Copy all Part Properties to ClipBoard.
        /// </summary>
        private void CopyPartProperties()
        {
            // The table is built and copied as tab-separated text inside a UI-thread delegate run
            // as a busy action. GetSaveDataTable gets no token here, so a build already under way
            // is not cut short.
            this.BusyIndicatorMessageResourceKey = "ExportingPartProperties";
            this.RunWithBusyIndicatorAsync(() => Execute.OnUIThread(delegate
            {
                if (this.cancellationTokenSource.IsCancellationRequested) { return; }

                ExportDataTableBaseModel.CopyText(this.GetSaveDataTable(), "\t");
            }));
        }

        /// <summary>
        /// Copy Current Chart to ClipBoard.
        /// </summary>
        private void CopyCurrentChart()
        {
            this.BusyIndicatorMessageResourceKey = "ExportingPartProperties";

            this.RunWithBusyIndicatorAsync(() => Execute.OnUIThread(delegate
            {
                if (this.cancellationTokenSource.IsCancellationRequested) { return; }

                // A chart that returns no image leaves the clipboard unchanged.
                System.Drawing.Image currentChartImage = this.SelectedChart.GetImage();

                if (this.cancellationTokenSource.IsCancellationRequested) { return; }

                if (currentChartImage != null)
                {
                    Clipboard.SetDataObject(currentChartImage);
                }
            }));
        }

        private void ExportTable()
        {
            PartPropertiesChartsExportModel exportModel = new PartPropertiesChartsExportModel();
            // Returns when no save path is chosen. Otherwise the document view model does the
            // export and gets this instance as the table model.
            if (!exportModel.GetExportSavePath(this.document3DBrowserViewModel.Document3DViewModel.FilePath))
            {
                return;
            }

            this.document3DBrowserViewModel.Document3DViewModel.ExportTableData(this, exportModel);
        }

        private void ExportCurrentChart()
        {
            IOUtilities.InitialFileData initialValues = IOUtilities.GetInitialValues(this.document3DBrowserViewModel.Document3DViewModel.FilePath);

            // The save dialog starts from the document's file name and folder and offers the image
            // export formats. A null result means the user cancelled, and nothing is exported.
            string filePath =
                FileFolderPicker.SaveFile(
                    initialValues.FileName,
                    initialValues.Directory,
                    null,
                    SpinFire.Common.Utilities.FileFiltersUtilities.ImageExportFilter,
                    Application.Current.TryFindResource("SaveAsDialog").ToString(),
                    FileMovingDirectoryPicker.SaveAs,
                    true);

            if (filePath == null)
            {
                return;
            }

            this.BusyIndicatorMessageResourceKey = "ExportingPartProperties";

            this.RunWithBusyIndicatorAsync(() => Execute.OnUIThread(delegate
            {
                if (this.cancellationTokenSource.IsCancellationRequested) { return; }

                // The image is taken after the file is chosen, inside the busy action on the UI
                // thread. Cancellation is checked before and after the capture.
                Bitmap currentChartImage = this.SelectedChart.GetImage();

                if (this.cancellationTokenSource.IsCancellationRequested) { return; }

                if (currentChartImage != null)
                {
                    ImageUtilities.ExportBitmap(currentChartImage, filePath, false);
                }
            }));
        }

        #endregion Export Methods

        #region Part Identifier Management Methods
        private void HidePartIdentifierAndVisibilityColumns()
        {
            if (this.gridView == null)
            {
                return;
            }

            // Hide the selection column
            foreach (DataGridColumn column in this.gridView.Columns.Where(c => c is DataGridCheckBoxColumn && "IsSelected".Equals(c.Header)))
            {
                column.Visibility = Visibility.Hidden;
            }
        }

        #endregion Part Identifier Management Methods

        #region Busy Indicator Asynchronous Actions
        /// <summary>
        /// An async void wrapper. The dialog window is raised to Topmost for the action and lowered
        /// again after the await. A resource key that does not resolve leaves only "..." as the
        /// message.
        /// </summary>
        private async void RunWithBusyIndicatorAsync(Action actionToExecute)
        {
            this.SetChartToTopmost(true); // use this for all models to be above the Busy Indicator 

            await TaskUtilities.ExecuteDelayedActionWithBusyIndicatorAsync(this.busyIndicatorEvents,
                                                                           actionToExecute,
                                                                           $"{Application.Current.TryFindResource(this.BusyIndicatorMessageResourceKey)}...",
                                                                           true,
                                                                           this.cancellationTokenSource);

            this.SetChartToTopmost(false);
        }

        /// <summary>
        /// Same as the Action overload, but the action receives a ManualResetEvent to set when its
        /// asynchronous work ends. The token is passed in and may be null.
        /// </summary>
        private async void RunWithBusyIndicatorAsync(Func<ManualResetEvent, Task> actionToExecute, CancellationTokenSource cancellationTokenSource)
        {
            this.SetChartToTopmost(true); // use this for all models to be above the Busy Indicator 

            await TaskUtilities.ExecuteDelayedAsynchronousActionWithBusyIndicatorAsync(this.busyIndicatorEvents,
                                                                                       actionToExecute,
                                                                                       $"{Application.Current.TryFindResource(this.BusyIndicatorMessageResourceKey)}...",
                                                                                       true,
                                                                                       cancellationTokenSource);

            this.SetChartToTopmost(false);
        }

        #endregion Busy Indicator Asynchronous Actions

        private async Task ActionInInitializationForPartPropertiesCharts(ManualResetEvent manualResetEvent)
        {
            // The provider is filled first, so the parts table exists before the selection
            // collection is created and the handlers are attached.
            await this.chartDataProvider.InitializeDataProviderAsync(this.AssemblyItemPartModels, this.cancellationTokenSource.Token);
            this.SelectedItemsList = new ObservableCollection<DataRowView>();
            // Needs SelectedItemsList to be set first, since it attaches SelectedItemsListChanged
            // to that collection.
            this.SubscribeToGridHandling();

            if (this.cancellationTokenSource.IsCancellationRequested)
            {
                // Each return path sets the event; on cancellation the dialog closes itself.
                manualResetEvent.Set();
                this.Close();
                return;
            }

            this.SeedEmptyChartViewModels();

            if (this.cancellationTokenSource.IsCancellationRequested)
            {
                manualResetEvent.Set();
                this.Close();
                return;
            }

            // trigger's UI update
            this.NotifyOfPropertyChange(string.Empty);
            manualResetEvent.Set();
        }

        private void UpdatePhysicalPropertiesAsync()
        {
            if (physicalProperties)
            {
                // Only turning the properties on sets a new message key; turning them off reuses
                // the key from the previous run.
                this.BusyIndicatorMessageResourceKey = "CalculatingPhysicalProperties";
            }

            // The shared token is passed only when turning the properties on; turning them off
            // passes null.
            this.RunWithBusyIndicatorAsync(this.ActionInLengthMeasureCellChanged, physicalProperties ? this.cancellationTokenSource : null);
        }

        private async Task ActionInLengthMeasureCellChanged(ManualResetEvent manualResetEvent)
        {
            // The provider is rebuilt from a fresh read of the scene's parts, with or without
            // physical properties according to the field.
            await this.chartDataProvider.InitializeDataProviderAsync(this.AssemblyItemPartModels.ToList(), this.cancellationTokenSource.Token, showPhysicalProperties: physicalProperties);

            if (this.cancellationTokenSource.Token.IsCancellationRequested)
            {
                // The field is toggled directly so that no further update is started
                this.physicalProperties = !this.ShowPhysicalProperties;
                NotifyOfPropertyChange(() => ShowPhysicalProperties);
                this.cancellationTokenSource = new CancellationTokenSource();
            }

            this.NotifyOfPropertyChange(() => PartsDataTable);

            // Rebinds the grid to the new table's default view, so the grid must already be
            // loaded.
            this.gridView.ItemsSource = this.PartsDataTable.DefaultView;
            manualResetEvent.Set();
        }

        /// <summary>
        /// Runs when the grid's selected rows change. It marks the selected rows in IsSelected,
        /// maps them to assembly items, sends them to the 3D browser once columns exist and stores
        /// them in the provider. Handlers are detached for the update and attached again at the
        /// end.
        /// </summary>
        private void SelectedItemsListChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.UnsubcribeGridHandling();

            if (this.gridView == null)
            {
                return;
            }

            foreach (DataRow dataRow in this.PartsDataTable.Rows.OfType<DataRow>())
            {
                // Every row is cleared before the selected ones are marked, so rows that were
                // deselected lose their flag.
                dataRow["IsSelected"] = false;
            }

            List<AssemblyItemModel> assemblyItemModels = new List<AssemblyItemModel>();
            foreach (var dataRowView in this.selectedItemsList)
            {
                dataRowView["IsSelected"] = true;
                // Rows with no assembly item get their flag set but are not sent to the browser or
                // the provider.
                AssemblyItemModel assemblyItemModel = this.chartDataProvider.GetAssemblyItemForRow(dataRowView.Row);
                if (assemblyItemModel != null)
                {
                    assemblyItemModels.Add(assemblyItemModel);
                }
            }

            if (this.allowColumnHeaderSelection)
            {
                this.document3DBrowserViewModel.Browser3DAssemblyViewModel.SelectAssemblyItems(assemblyItemModels, AssemblyItemModel.AssemblyItemType.Part);
            }

            this.NotifyOfPropertyChange(() => PartsDataTable);

            this.chartDataProvider.SetSelectedItems(assemblyItemModels);

            this.SubscribeToGridHandling();
        }

        private void SubscribeToGridHandling()
        {
            Interlocked.Increment(ref this.gridSelectionSuppresionCount);

            // Attaches the 3D browser, grid collection and provider handlers only while the
            // counter is positive.
            if (this.gridSelectionSuppresionCount > 0)
            {
                //3d Viewer handler
                this.document3DBrowserViewModel.Browser3DAssemblyViewModel.SelectionModel.SelectionChanged += this.HandleGridSelectionChangedByUser;
                //Collection changed of a DataGrid handler
                this.SelectedItemsList.CollectionChanged += this.SelectedItemsListChanged;
                //Provider's handler
                this.chartDataProvider.SelectionUpdated += this.HandleSelectionUpdatedByOtherSource;
            }
        }

        /// <summary>
        /// Applies the provider's selection to every view: it clears all IsSelected flags, selects
        /// the same parts in the 3D browser, flags the rows, rebuilds SelectedItemsList and
        /// highlights the rows. Handlers stay detached meanwhile, so clearing and refilling
        /// SelectedItemsList does not run SelectedItemsListChanged.
        /// </summary>
        private void HandleSelectionUpdatedByOtherSource(object sender, EventArgs e)
        {
            foreach (DataRow dataRow in this.PartsDataTable.Rows.OfType<DataRow>())
            {
                dataRow["IsSelected"] = false;
            }

            this.UnsubcribeGridHandling();

            this.document3DBrowserViewModel.Browser3DAssemblyViewModel.SelectAssemblyItems(this.chartDataProvider.SelectedItemModels, AssemblyItemModel.AssemblyItemType.Part);

            foreach (int index in this.chartDataProvider.SelectedRowIndices)
            {
                // The indices are positions in PartsDataTable.Rows, not in the grid's sorted view.
                this.PartsDataTable.Rows[index]["IsSelected"] = true;
            }

            //This handles the raw selection of grid
            if (this.gridView != null)
            {
                // The selected row indices index PartsDataTable.Rows, so each table row is looked
                // up among the grid's items, whatever their order. The indices are copied before
                // SelectedItemsList is cleared.
                List<int> tempSelectedRowsIndices = this.chartDataProvider.SelectedRowIndices.ToList();
                SelectedItemsList.Clear();
                List<DataRowView> tempItemList = this.gridView.ItemContainerGenerator.Items.Cast<DataRowView>().ToList();
                foreach (int index in tempSelectedRowsIndices)
                {
                    DataRow selectedRow = this.PartsDataTable.Rows[index];
                    // Rows are matched by reference, so with indices 4 and 1 in a sorted grid,
                    // each table row is found wherever it sits. A row missing from the grid's
                    // items is skipped.
                    DataRowView selectedItem = tempItemList.FirstOrDefault(v => v.Row == selectedRow);
                    if (selectedItem != null)
                    {
                        this.SelectedItemsList.Add(selectedItem);
                    }
                }

                DataGridSelectedItemsUtilities.UpdateGridRowHighlights(this.gridView, this.SelectedItemsList);

                if (SelectedItemsList.Count > 0)
                {
                    // Scrolls to the first row added, which is the first index the provider
                    // returned, not the topmost row.
                    this.gridView.ScrollIntoView(SelectedItemsList.First());
                }
            }

            this.SubscribeToGridHandling();
        }

        private void UnsubcribeGridHandling()
        {
            // Detaches the handlers once the counter reaches zero or below. Removing a handler
            // that is not attached does nothing, so extra calls do no harm.
            Interlocked.Decrement(ref this.gridSelectionSuppresionCount);

            if (this.gridSelectionSuppresionCount <= 0)
            {
                // 3d Viwer handler
                this.document3DBrowserViewModel.Browser3DAssemblyViewModel.SelectionModel.SelectionChanged -= this.HandleGridSelectionChangedByUser;
                // CollectionChanged handler
                if (this.SelectedItemsList != null)
                {
                    this.SelectedItemsList.CollectionChanged -= this.SelectedItemsListChanged;
                }

                // provider's handler
                this.chartDataProvider.SelectionUpdated -= this.HandleSelectionUpdatedByOtherSource;
            }
        }
        #endregion Private Methods
        #endregion Methods

        #region Dispose
        /// <summary>
        /// Releases the cancellation token source and the window wrapper.
        /// Dispose() calls Dispose(true) and GC.SuppressFinalize().
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls return here, so cancelling and disposing happen once.
            if (this.disposed)
            {
                return;
            }

            if (disposing)
            {
                if (cancellationTokenSource != null)
                {
                    // Cancelling before disposing lets running busy actions see the cancellation.
                    this.cancellationTokenSource?.Cancel();
                    this.cancellationTokenSource?.Dispose();
                    this.cancellationTokenSource = null;
                }

                this.minimizableWindowWrapper?.Dispose();
            }

            this.disposed = true;
        }

        #endregion Dispose
    }
}
