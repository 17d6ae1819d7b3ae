/*
 * Backs a results window that shows the outcome of rule-based coloring in three tables: match, no
 * match and not available. Each table comes with a list of assembly items whose order must follow
 * the table's rows. Selecting a row picks the item at that index and asks the assembly browser to
 * select it. GetSaveDataTable merges the three tables, each under a localized heading row, for
 * copying to the clipboard and for export.
 */
using Caliburn.Micro;
using ICSharpCode.AvalonEdit;
using SpinFire.Common.Models.TemplatesEditor;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Export;
using SpinFire.Viewer.Views.Analysis.RuleBasedColoring;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SpinFire.Viewer.ViewModels.Analysis.RuleBasedColoring;
public class RuleBasedColoringResultsViewModel : Screen, IExportTableModel
{
    /// <summary>
    /// Up to two decimals with trailing zeros dropped, using the current culture: 3.14159 gives
    /// "3.14" and 2.5 gives "2.5".
    /// </summary>
    private const string DoubleFormat = "{0:0.##}";

    private readonly Document3DViewModel document3DViewModel;
    /// <summary>
    /// Index i in each list is the assembly item for row i of the matching table;
    /// SelectAssemblyItemType depends on this order.
    /// </summary>
    private readonly List<AssemblyItemModel> matchAssemblyItems;
    private readonly List<AssemblyItemModel> noMatchAssemblyItems;
    private readonly List<AssemblyItemModel> notAvailableAssemblyItems;
    private readonly Browser3DAssemblyViewModel browser3DAssemblyViewModel;
    private AssemblyItemModel previousSelectedAssemblyItem;
    private DataTable matchDataTable;
    private DataTable noMatchDataTable;
    private DataTable notAvailableDataTable;
    private int matchRowIndex;
    private int noMatchRowIndex;
    private int notAvailableRowIndex;

    public DataTable MatchDataTable 
    { 
        get => matchDataTable; 
        set => matchDataTable = value;
    }

    public DataTable NoMatchDataTable 
    { 
        get => noMatchDataTable;
        set => noMatchDataTable = value;
    }

    public DataTable NotAvailableDataTable 
    { 
        get => notAvailableDataTable;
        set => notAvailableDataTable = value;
    }

    /// <summary>
    /// Collapsed when the table has no rows. Like the other properties here, it raises no change
    /// notice, so it is read from the tables as they were at binding time.
    /// </summary>
    public Visibility IsMatchVisible
    {
	    get
	    {
		    if (MatchDataTable.Rows.Count > 0)
			    return Visibility.Visible;
		    return Visibility.Collapsed;
	    }
    }

	public Visibility IsNoMatchVisible
	{
		get
		{
			if (NoMatchDataTable.Rows.Count > 0)
				return Visibility.Visible;
			return Visibility.Collapsed;
		}
	}

	public Visibility IsNotAvailableVisible
	{
		get
		{
			if (NotAvailableDataTable.Rows.Count > 0)
				return Visibility.Visible;
			return Visibility.Collapsed;
		}
	}

    /// <summary>
    /// The row index properties are plain storage, written from the view and read when a
    /// Select*Part action runs.
    /// </summary>
    public int MatchRowIndex 
    { 
        get => matchRowIndex; 
        set => matchRowIndex = value; 
    }
    
    public int NoMatchRowIndex 
    { 
        get => noMatchRowIndex; 
        set => noMatchRowIndex = value; 
    }
    
    public int NotAvailableRowIndex 
    { 
        get => notAvailableRowIndex; 
        set => notAvailableRowIndex = value;
    }

    public List<string> ColumnsToTranslate { get => columnsToTranslate; }

    private readonly List<string> columnsToTranslate;

    public RuleBasedColoringResultsViewModel(Document3DBrowserViewModel browser3DAssemblyViewModel, DataTable matchDataTable, DataTable noMatchDataTable, DataTable notAvailableDataTable, List<AssemblyItemModel> matchAssemblyItems, List<AssemblyItemModel> noMatchAssemblyItems, List<AssemblyItemModel> notAvailableAssemblyItems, List<string> columnsToTranslate)
    {
        // Both collaborators come from the passed browser view model; the constructor keeps only
        // these two, not the browser itself.
        this.document3DViewModel = browser3DAssemblyViewModel.Document3DViewModel;
        this.browser3DAssemblyViewModel = browser3DAssemblyViewModel.Browser3DAssemblyViewModel;

        MatchDataTable = matchDataTable;
        NoMatchDataTable = noMatchDataTable;
        NotAvailableDataTable = notAvailableDataTable;

        this.columnsToTranslate = columnsToTranslate;
        this.matchAssemblyItems = matchAssemblyItems;
        this.noMatchAssemblyItems = noMatchAssemblyItems;
        this.notAvailableAssemblyItems = notAvailableAssemblyItems;

        previousSelectedAssemblyItem = null;
    }

    private static void ImportTableToCurrentOne(DataTable currentTable, DataTable tableToImport, string categoryName, CancellationTokenSource cancellationTokenSource)
    {
        // An empty table adds nothing, not even its heading row.
        if (tableToImport.Rows.Count == 0)
            return;
        //Create category row
        var newRow = currentTable.NewRow();
        // The heading row sets only the first column to the localized category name; the other
        // cells keep their defaults.
        newRow[0] = Application.Current.TryFindResource(categoryName);
        currentTable.Rows.Add(newRow);
        //Create rows for current table
        foreach (DataRow table in tableToImport.Rows)
        { 
			// On cancellation the import stops part way, so the caller receives a partly filled
			// table.
			if (cancellationTokenSource != null && cancellationTokenSource.IsCancellationRequested)
				return;
			currentTable.ImportRow(table);
        }
    }

    /// <summary>
    /// WPF works buggy with DataGrid control. 
    /// If you change ItemsSource after adding a new column to DataTable, DataGrid will not be updated with a new column.
    /// This is a workaround method to trigger an update after changing ItemsSource with setting it to null afterwards assigning 
    /// a new instance of ItemsSource.
    /// </summary>
    private static void UpdateItemsSource(DataGrid dataGrid)
    {
        if (dataGrid != null)
        {
            var savedDataTable = dataGrid.ItemsSource;
            dataGrid.ItemsSource = null;
            dataGrid.ItemsSource = savedDataTable;
        }
    }

    private void SelectAssemblyItemType(int rowIndex, List<AssemblyItemModel> assemblyItemModels)
    {
        // A row index outside the list, such as -1 when no row is selected, throws from the List
        // indexer.
        previousSelectedAssemblyItem = assemblyItemModels[rowIndex];
        browser3DAssemblyViewModel.SelectAssemblyItem(previousSelectedAssemblyItem, AssemblyItemModel.AssemblyItemType.PendingRuleBasedColoringResults);
    }

    public DataTable GetSaveDataTable(CancellationTokenSource cancellationTokenSource)
    {
		//Define data table
		var resultsTable = MatchDataTable.Clone();
	    resultsTable.ExtendedProperties.Add("DataSource", TableModel.DataSource.RuleBasedColoringResults);
	    //Define columns which will be resized after populated with data
	    var resizeColumnIndicies = new List<int>();
	    resultsTable.ExtendedProperties.Add("ColumnsToResize", resizeColumnIndicies);

	    //Import MatchTable
	    ImportTableToCurrentOne(resultsTable, MatchDataTable, "Match", cancellationTokenSource);
	    //Import NoMatchTable
	    ImportTableToCurrentOne(resultsTable, NoMatchDataTable, "NoMatch", cancellationTokenSource);
	    //Import NotAvailableTable
	    ImportTableToCurrentOne(resultsTable, NotAvailableDataTable, "NotAvailable", cancellationTokenSource);

	    return resultsTable;
    }

    public string FormatDoubleValue(double value)
    { 
        // Converts from the model's default length unit to the document's current unit before
        // formatting.
        return string.Format(DoubleFormat,document3DViewModel.Interactive3DCanvas.Graphics3DModel.ConvertLengthFromDefaultToSpecifiedUnit(value, document3DViewModel.Interactive3DCanvas.Graphics3DModel.LengthUnit));
    }

    public void SelectMatchPart()
    {
        SelectAssemblyItemType(MatchRowIndex, matchAssemblyItems);
    }

    public void SelectNoMatchPart()
    {
        SelectAssemblyItemType(NoMatchRowIndex, noMatchAssemblyItems);
    }

    public void SelectNotAvailablePart()
    {
        SelectAssemblyItemType(NotAvailableRowIndex, notAvailableAssemblyItems);
    }

    /// <summary>
    /// Clears the browser selection before closing; the Escape path in OnKeyDown closes without
    /// clearing here.
    /// </summary>
    public void Cancel()
    {
        browser3DAssemblyViewModel.SelectionModel.ClearSelection();
        TryClose();
    }

    public void OnKeyDown(KeyEventArgs e)
    {
        if (e.Key == Key.Escape)
        {
            TryClose();
        }
    }

	public void OnClosing()
	{
		browser3DAssemblyViewModel.SelectionModel.ClearSelection();
	}

	public void Copy()
	{
	    // A fresh token source that is never cancelled, so the full table is always copied, with
	    // tabs between cells.
	    ExportDataTableBaseModel.CopyText(GetSaveDataTable(new CancellationTokenSource()), "\t");
    }

    public void Export()
    {
        var exportModel = new RuleBasedColoringResultsExportModel();
        // Stops when no save path is obtained; otherwise the document exports through this object
        // as the table model.
        if (!exportModel.GetExportSavePath(document3DViewModel.FilePath))
            return;

        document3DViewModel.ExportTableData(this, exportModel);
    }

    public void UpdateTablesColumnHeaderNames()
    {
        // GetView returns null when no view is attached; then each call below receives null and
        // does nothing.
        var viewModel = GetView() as RuleBasedColoringResultsView;

		UpdateItemsSource(viewModel?.MatchTable);
        UpdateItemsSource(viewModel?.NoMatchTable);
        UpdateItemsSource(viewModel?.NotAvailableTable);
    }
}
