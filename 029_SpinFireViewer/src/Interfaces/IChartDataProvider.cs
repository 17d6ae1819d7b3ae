/*
 * Declares the chart data contract: the chart kinds, the structs that carry series data, and the
 * provider interface that supplies them. A provider receives assembly branch items through
 * InitializeDataProviderAsync. It then exposes category and value series selected by name through
 * the Update…Series methods, a DataTable of part rows, and the current selection in several forms
 * (item models, row indices and selected category elements). Its three events report data,
 * selection and visible-selection changes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using SpinFire.Graphics.Models.Assembly;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;

namespace SpinFire.Viewer.Interfaces
{
    /// <summary>
    /// ChartType values are held in CurrentChartType. Each member's integer value comes from its
    /// position, so inserting a member renumbers the ones after it.
    /// </summary>
    public enum ChartType
    {
        PieChart,
        DoughnutChart,
        BarChart,
        ColumnChart,
        ColumnBreakdownChart,
        StackedColumnChart,
        ScatterChart,
        BubbleChart,
        HeatMapChart
    }

    /// <summary>
    /// These series types are structs holding reference-type lists. Copying one, as every property
    /// getter on the interface does, copies the fields, but the copies still share the same List
    /// instances. A default instance has null lists.
    /// </summary>
    public struct ChartValueSeries
    {
        public string Title;
        public string Category;
        public List<double> Values;
        public List<string> Categories;
        public List<string> OtherCategoryValues;
    }

    public struct ChartCategorySeries
    {
        public string Title;
        public List<string> Values;
    }

    public struct ChartValuesBreakdownSeries
    {
        public string Title;
        public string PrimaryCategory;
        public string SecondaryCategory;
        public List<string> PrimaryCategoryValues;
        public List<string> SecondaryCategoryValues;
        public List<List<double>> Values;
    }

    /// <summary>
    /// Holds three value series, each with its own title, against one category list.
    /// </summary>
    public struct CompleteChartValueSeriesSet
    {
        public string PrimaryValuesTitle;
        public string SecondaryValuesTitle;
        public string TertiaryValuesTitle;
        public string Category;
        public List<string> Categories;
        public List<double> PrimaryValues;
        public List<double> SecondaryValues;
        public List<double> TertiaryValues;
    }

    public interface IChartDataProvider
    {
        /// <summary>
        /// DataUpdated is a parameterless Action, while the two selection events use EventHandler,
        /// so their handlers differ in signature.
        /// </summary>
        event Action DataUpdated;
        event EventHandler SelectionUpdated;
        event EventHandler VisibleSelectionUpdated;

        ChartCategorySeries SelectedPrimaryCategorySeries { get; set; }
        ChartCategorySeries SelectedSecondaryCategorySeries { get; set; }
        ChartValueSeries SelectedPrimaryValueSeries { get; set; }
        ChartValueSeries SelectedSecondaryValueSeries { get; set; }
        ChartValueSeries SelectedTertiaryValueSeries { get; set; }
        ChartValuesBreakdownSeries SelectedCategoriesValuesBreakdownSeries { get; set; }
        CompleteChartValueSeriesSet SelectedCompleteValueSeries { get; set; }
        List<string> CategorySeriesNames { get; }
        List<string> ValueSeriesNames { get; }
        List<string> VisibleCategorySeriesNames { get; set; }
        List<string> VisibleValueSeriesNames { get; set; }
        DataTable PartsDataTable { get; }
        List<AssemblyItemModel> SelectedItemModels { get; }
        List<Color> PrimaryValueSeriesColors { get; }
        List<int> SelectedRowIndices { get; }
        HashSet<string> PrimaryCategorySelectedElements { get; }
        HashSet<string> SecondaryCategorySelectedElements { get; }
        int MaximumCategorySeriesElements { get; }
        int MaximumDataLevel { get; }
        int DataLevel { get; set; }
        string OtherCategoryValue { get; }
        ChartType CurrentChartType { get; set; }

        #region Methods

        string GetTranslatedCategoryName(string categoryName);
        bool UpdatePrimaryCategorySeries(string seriesName);
        bool UpdateSecondaryCategorySeries(string seriesName);
        bool UpdatePrimaryValueSeries(string seriesName);
        bool UpdateSecondaryValueSeries(string seriesName);
        bool UpdateTertiaryValueSeries(string seriesName);
        void SetSelectedItem(string primarySeriesValue, bool isControlPressed);
        void SetSelectedBreakdown(string primarySeriesValue, string secondarySeriesValue);

        /// <summary>
        /// includeHidden and showPhysicalProperties default to false when omitted. Cancellation is
        /// requested through the token, and its outcome is left to the implementation.
        /// </summary>
        Task InitializeDataProviderAsync(IList<AssemblyBranchItemModel> assemblyBranchItemModels,
                                         CancellationToken cancellationToken,
                                         bool includeHidden = false,
                                         bool showPhysicalProperties = false);

        AssemblyItemModel GetAssemblyItemForRow(DataRow selectedRow);
        void UpdateSelectedItems(IList<AssemblyItemModel> addedItems, IList<AssemblyItemModel> removedItems);
        void SetSelectedItems(List<AssemblyItemModel> selectedItems);
        void UpdateVisibleSeriesNames(string columnName, bool isMakingVisible);
        
        #endregion
    }
}
