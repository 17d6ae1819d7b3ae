/*
 * Holds the provider's state and helpers; T is the display part type, created once per branch
 * model. Paging is set by MaximumCategorySeriesElements and the data level, whose setters rebuild
 * the data or the series. Column definitions are derived from part attributes, with type-qualified
 * names where one attribute appears with several types. Selection models are mapped to parts table
 * rows, and highlighted category values are computed from those rows. The parameterless
 * constructor sets empty placeholder series that CreateCurrentSeries compares against before the
 * first initialization.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using Caliburn.Micro;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.IO.Data.Analysis.RuleBasedColoring;
using SpinFire.Viewer.Interfaces;

namespace SpinFire.Viewer.Providers
{
    public partial class ChartDataProvider<T> : IChartDataProvider where T : IChartDisplayPart, new()
    {
        #region Data

        /// <summary>
        /// These columns always lead the parts table in this order, even when no part has such an
        /// attribute.
        /// </summary>
        private readonly List<ColumnDefinition> _requiredColumns = new List<ColumnDefinition>
        {
            new ColumnDefinition("Name", typeof(string)),
            new ColumnDefinition("Quantity", typeof(int)),
            new ColumnDefinition("Color", typeof(string))
        };

        public const int NotFoundIndex = -1;
        /// <summary>
        /// Default page size: at most 32 categories per page before the rest fall into the other
        /// bucket.
        /// </summary>
        private const int MaximumDataLevelElements = 32;
        private const string PartsTableName = "Parts";
        #region Parameters

        /// <summary>
        /// Setting a new value re-runs the whole synchronous initialization with the stored models
        /// and flags. A value of 0 makes MaximumDataLevel throw DivideByZeroException.
        /// </summary>
        public int MaximumCategorySeriesElements
        {
            get => _maximumCategorySeriesElements;
            set
            {
                if (_maximumCategorySeriesElements == value) return;
                _maximumCategorySeriesElements = value;
                InitializeDataProvider(_assemblyBranchItemModels, _hasUnfilteredData, _showPhysicalProperties);
            }
        }
        private int _maximumCategorySeriesElements;
        private Boolean _showPhysicalProperties;
        private Boolean _hasUnfilteredData;
        private IList<AssemblyBranchItemModel> _assemblyBranchItemModels;
        /// <summary>
        /// Selected models, kept alongside _selectedRowIndices. A model without a matching table
        /// row has no index there.
        /// </summary>
        private List<AssemblyItemModel> _selectedItemModels;
        /// <summary>
        /// Indices into _partsDataTable.Rows. They refer to one build of the table, which is why
        /// CreateModelsFromParts resets both lists.
        /// </summary>
        private List<int> _selectedRowIndices;
        private DataTable _partsDataTable;
        private string _primaryCategorySeriesName;
        private string _secondaryCategorySeriesName;
        private String _primaryValueSeriesName;
        private string _secondaryValueSeriesName;
        private string _tertiaryValueSeriesName;
        /// <summary>
        /// Category values highlighted in the charts. A value folded into an other bucket is
        /// represented by OtherCategoryValue.
        /// </summary>
        private HashSet<string> _primaryCategorySelectedElements;
        private HashSet<string> _secondaryCategorySelectedElements;

        private Boolean _chartUpdateInProgress;

        /// <summary>
        /// One-based page number.
        /// </summary>
        private int _currentDataLevel;

        /// <summary>
        /// Ceiling of the complete category count divided by the page size. For example, 70
        /// categories with 32 per page give 2 + 1 = 3 levels.
        /// </summary>
        public int MaximumDataLevel => (SelectedCompleteValueSeries.Categories.Count / MaximumCategorySeriesElements +
                                        (SelectedCompleteValueSeries.Categories.Count % MaximumCategorySeriesElements == 0 ? 0 : 1));

        /// <summary>
        /// Number of sorted categories skipped on the current page. Level 1 gives 0; level 3 with
        /// 32 per page gives 64.
        /// </summary>
        public int OffsetForDataLevel => (_currentDataLevel - 1) * MaximumCategorySeriesElements;

        /// <summary>
        /// Values that are unchanged, below 1 or above MaximumDataLevel are ignored. An accepted
        /// level forces every series to be recreated before DataUpdated is raised.
        /// </summary>
        public int DataLevel
        {
            get => _currentDataLevel;
            set
            {
                if (_currentDataLevel == value)
                    return;

                if (value < 1)
                    return;

                if (value > MaximumDataLevel)
                    return;

                _currentDataLevel = value;
                CreateCurrentSeries(true);
                OnDataUpdated();
            }
        }

        public event Action DataUpdated;
        public event EventHandler SelectionUpdated;
        public event EventHandler VisibleSelectionUpdated;
        

        #endregion

        #region Data Changes

        public ChartCategorySeries SelectedPrimaryCategorySeries { get; set; }

        public ChartCategorySeries SelectedSecondaryCategorySeries { get; set; }

        public ChartValueSeries SelectedPrimaryValueSeries { get; set; }

        public ChartValueSeries SelectedSecondaryValueSeries { get; set; }

        public ChartValueSeries SelectedTertiaryValueSeries { get; set; }

        public ChartValuesBreakdownSeries SelectedCategoriesValuesBreakdownSeries { get; set; }

        public CompleteChartValueSeriesSet SelectedCompleteValueSeries { get; set; }

        public List<string> CategorySeriesNames { get; private set; }

        public List<string> ValueSeriesNames { get; private set; }

        public List<String> VisibleCategorySeriesNames { get; set; }

        public List<String> VisibleValueSeriesNames { get; set; }
        #endregion

        #region Utility

        public DataTable PartsDataTable => _partsDataTable;

        /// <summary>
        /// Text of the other bucket, read from application resources on each access. It serves both
        /// as a chart label and as the key that the selection methods compare against.
        /// </summary>
        public string OtherCategoryValue => Application.Current.TryFindResource("OtherGeometricTolerances").ToString();
        #endregion

        #region ViewModel Access

        public ChartType CurrentChartType { get; set; }

        /// <summary>
        /// Holds one entry per distinct UniqueAssemblyId, sorted by DisplayName. Each build
        /// replaces the collection rather than modifying it.
        /// </summary>
        public ObservableCollection<IChartDisplayPart> AssemblyItems { get; private set; }

        /// <summary>
        /// Filled by the primary value series build, one color per category value.
        /// </summary>
        public List<Color> PrimaryValueSeriesColors { get; }

        public List<AssemblyItemModel> SelectedItemModels => _selectedItemModels;

        public List<int> SelectedRowIndices => _selectedRowIndices;

        public HashSet<string> PrimaryCategorySelectedElements => _primaryCategorySelectedElements;

        public HashSet<string> SecondaryCategorySelectedElements => _secondaryCategorySelectedElements;

        public bool ChartUpdateInProgress => _chartUpdateInProgress;

        #endregion

        #region Properties

        /// <summary>
        /// Column keys whose captions are looked up as resources. The list object is shared with
        /// the parts table's extended properties.
        /// </summary>
        private readonly List<String> _columnNames;
        #endregion

        #region Mappings

        /// <summary>
        /// Localized type labels used in type-qualified column names.
        /// </summary>
        private readonly Dictionary<Type, String> _typeToUomString;
        /// <summary>
        /// Maps ColumnKey to source attribute name; the field below holds the reverse. Both are
        /// null until the first initialization.
        /// </summary>
        private Dictionary<string, string> _categoryToColumnNameMapping;
        private Dictionary<string, string> _columnNameToCategories;
        #endregion
        #endregion
        #region Internal Methods

        /// <summary>
        /// Only models currently selected are processed. Each one removes its model and at most one
        /// row index found by FindIndexOfAssemblyBranchItemModel.
        /// </summary>
        private void RemoveSelectionModel(IList<AssemblyItemModel> removedItems)
        {
            foreach (var model in removedItems)
            {
                if (_selectedItemModels.Find(a => a == model) == null) continue;
                _selectedItemModels.Remove(model);
                var index = FindIndexOfAssemblyBranchItemModel(model);
                if (index < 0) continue;
                _selectedRowIndices.Remove(index);
            }
        }

        /// <summary>
        /// Returns a row index for the display part wrapping the model, preferring the first match
        /// whose row is not yet selected. When every match is already selected, the last index
        /// found is returned. When no part matches, it returns NotFoundIndex.
        /// </summary>
        private int FindIndexOfAssemblyBranchItemModel(AssemblyItemModel assemblyItemModel)
        {
            var dataRowIndex = NotFoundIndex;
            foreach (var chartDisplayPart in AssemblyItems)
            {
                if (chartDisplayPart.AssemblyBranchItem != assemblyItemModel) continue;
                dataRowIndex = GetDataRowIndexOfChartDisplayPart(chartDisplayPart);
                if (dataRowIndex >= 0 && !_selectedRowIndices.Contains(dataRowIndex)) break;
            }
            return dataRowIndex;
        }

        /// <summary>
        /// Skips models that are already selected. A model is added even when no table row is
        /// found, and then it has no row index.
        /// </summary>
        private void AddSelectionModel(IList<AssemblyItemModel> addedItems)
        {
            foreach (var model in addedItems)
            {
                if (_selectedItemModels.Any(a => a == model))
                    continue;

                _selectedItemModels.Add(model);
                var index = FindIndexOfAssemblyBranchItemModel(model);
                if (index < 0) continue;
                _selectedRowIndices.Add(index);
            }

        }

        /// <summary>
        /// Returns the first row whose Name equals the part's Name and whose every category series
        /// column equals the part's value for that column, or NotFoundIndex. The double negation
        /// reads: the Name is equal, and no category column has a differing value.
        /// </summary>
        private int GetDataRowIndexOfChartDisplayPart(IChartDisplayPart chartDisplayPart)
        {
            var partBlockColumnName = "Name";

            var name = chartDisplayPart.GetPropertyValue(partBlockColumnName, null) as string;
            var currentIndex = NotFoundIndex;
            for (var index = 0; index < _partsDataTable.Rows.Count; ++index)
            {
                if (!(_partsDataTable.Rows[index][partBlockColumnName] as string != name) &&
                    !CategorySeriesNames.Select(a => new KeyValuePair<string, string>(a, _partsDataTable.Rows[index][a] as string))
                        .Select(b => new
                        {
                            key = b,
                            value = chartDisplayPart.GetPropertyValue(b.Key, null) as string
                        })
                        .Where(a => a.key.Value != a.value)
                        .Select(c => c.key.Value).Any())
                {
                    currentIndex = index;
                    break;
                }
            }
            return currentIndex;
        }

        /// <summary>
        /// Builds the column list: required columns first, then one column per attribute name found
        /// on any part, sorted by key. Names containing periods get a key with underscores. An
        /// attribute seen later with another type adds a type-qualified column, and
        /// ConvertDataUsingMetadataType then qualifies the first column as well. It also rebuilds
        /// _columnNames, the keys whose captions come from resources.
        /// </summary>
        private List<ColumnDefinition> ComputeColumnsToInclude(bool includeAdditionalCalculatedColumns)
        {
            var columnsToInclude = _requiredColumns.ToList();
            _columnNames.Clear();

            foreach (var requiredColumn in columnsToInclude)
                _columnNames.Add(requiredColumn.ColumnKey);

            var includedColumns = columnsToInclude.ToDictionary(a => a.ColumnKey, a => a);

            foreach (var columnName in AssemblyItems.SelectMany(assemblyItem => assemblyItem.PartAttributesByName))
            {
                if (string.IsNullOrEmpty(columnName.Key))
                    continue;

                // A required key that parts also carry as an attribute is dropped from
                // translation, so its caption stays the attribute's own name. Color is added back
                // below.
                if (_columnNames.Contains(columnName.Key))
                    _columnNames.Remove(columnName.Key);

                if (!includedColumns.ContainsKey(columnName.Key))
                {
                    // For example, attribute "A.B" gets key "A_B" with source name "A.B". The
                    // DataTable uses the key, and GetOriginalCategoryName maps it back.
                    var columnNameWithoutPeriods = columnName.Key.Replace('.', '_');
                    if (columnNameWithoutPeriods != columnName.Key)
                    {
                        includedColumns.Add(columnName.Key, new ColumnDefinition(columnName.Key, columnNameWithoutPeriods, columnName.Value.DataType, false));
                    }
                    else
                    {
                        includedColumns.Add(columnName.Key, new ColumnDefinition(columnName.Key, columnName.Value.DataType));
                    }
                }

                // For example, "Mass" first seen as double and later as string adds a second
                // column keyed "Mass (" + the string type label + ")".
                if (!includedColumns.ContainsKey(columnName.Key)
                    || columnName.Value.DataType == includedColumns[columnName.Key].ColumnDataType)
                    continue;

                var composedColumnName = ComposeColumnName(columnName.Key, columnName.Value.DataType);
                if (!includedColumns.ContainsKey(composedColumnName))
                    includedColumns.Add(composedColumnName,
                        new ColumnDefinition(columnName.Key, composedColumnName, columnName.Value.DataType));
            }
            _columnNames.Add("Color");

            // Must run after every attribute has been seen, since it pairs each type-qualified
            // column with the plain column of the same source name.
            ConvertDataUsingMetadataType(ref includedColumns);

            if (includeAdditionalCalculatedColumns)
            {
                _columnNames.Add("SurfaceAreaCalculated");
                _columnNames.Add("VolumeCalculated");
                _columnNames.Add("WeightCalculated");
                _columnNames.Add("MinimumBoxDx");
                _columnNames.Add("MinimumBoxDy");
                _columnNames.Add("MinimumBoxDz");
                _columnNames.Add("MinimumBoxVolume");
            }

            // Required keys are skipped here because they are already at the front.
            foreach (var column in includedColumns.OrderBy(a => a.Key).Where(column => !columnsToInclude.Select(a => a.ColumnKey).Contains(column.Key)))
                columnsToInclude.Add(column.Value);

            return columnsToInclude;
        }

        /// <summary>
        /// For each type-qualified column whose source name also has a plain column, the plain
        /// column is replaced by one qualified with its own type. For example, a double "Mass" next
        /// to a string-qualified "Mass" becomes a double-qualified "Mass" plus the string one.
        /// Removing a required key here does not drop it from the table, because
        /// ComputeColumnsToInclude keeps its own copy of the required columns.
        /// </summary>
        private void ConvertDataUsingMetadataType(ref Dictionary<string, ColumnDefinition> includedColumns)
        {
            var columnDefinitionsWithMetadataTypeInfo = includedColumns.Values
                .Where(a => !a.MetadataType)
                .ToDictionary(b => b.ColumnName);

            var existingColumnsRedefinedAsString = new List<string>();
            var newColumnsDefinedAsString = new List<ColumnDefinition>();

            foreach (var columnDefinition in includedColumns.Values.Where(a => a.MetadataType && columnDefinitionsWithMetadataTypeInfo.ContainsKey(a.ColumnName)))
            {
                var previousDefinition = columnDefinitionsWithMetadataTypeInfo[columnDefinition.ColumnName];
                existingColumnsRedefinedAsString.Add(previousDefinition.ColumnKey);

                var newColumnDefinitionKey = ComposeColumnName(columnDefinition.ColumnName,
                    previousDefinition.ColumnDataType);

                newColumnsDefinedAsString.Add(new ColumnDefinition(columnDefinition.ColumnName, newColumnDefinitionKey,
                    previousDefinition.ColumnDataType));
            }

            foreach (var column in existingColumnsRedefinedAsString)
            {
                if (includedColumns.ContainsKey(column))
                    includedColumns.Remove(column);
            }

            foreach (var newColumn in newColumnsDefinedAsString)
            {
                if (!includedColumns.ContainsKey(newColumn.ColumnKey))
                    includedColumns.Add(newColumn.ColumnKey, newColumn);
            }
        }

        /// <summary>
        /// Appends a type label in parentheses: the localized label when the type is in
        /// _typeToUomString, otherwise Type.ToString(). For example, a float attribute "Mass" gives
        /// "Mass (System.Single)".
        /// </summary>
        private string ComposeColumnName(string columnName, Type dataType)
        {
            var typeString = _typeToUomString.ContainsKey(dataType) ?
                _typeToUomString[dataType] :
                dataType.ToString();

            return $"{columnName} ({typeString})";
        }


        /// <summary>
        /// Rebuilds both highlight sets from the selected rows, reading each row's primary and
        /// secondary category columns. Values folded into an other bucket are highlighted as
        /// OtherCategoryValue.
        /// </summary>
        private void SetSelectionHighlighting()
        {
            _primaryCategorySelectedElements = new HashSet<string>();
            _secondaryCategorySelectedElements = new HashSet<string>();

            foreach (var row in _selectedRowIndices)
            {
                var dataRow = _partsDataTable.Rows[row];
                if (!string.IsNullOrEmpty(_primaryCategorySeriesName))
                {
                    var primaryValue = dataRow[_primaryCategorySeriesName] as string;
                    AddCategorySelectedElement(SelectedPrimaryValueSeries.OtherCategoryValues, primaryValue, _primaryCategorySelectedElements);
                }

                if (!string.IsNullOrEmpty(_secondaryCategorySeriesName))
                {
                    var secondaryProperty = dataRow[_secondaryCategorySeriesName] as string;
                    AddCategorySelectedElement(SelectedSecondaryValueSeries.OtherCategoryValues, secondaryProperty, _secondaryCategorySelectedElements);
                }
            }
        }

        /// <summary>
        /// Empty and null values are ignored.
        /// </summary>
        private void AddCategorySelectedElement(List<string> otherCategoryValues, string value, HashSet<string> selectedElements)
        {
            if (string.IsNullOrEmpty(value))
                return;

            if (otherCategoryValues.Contains(value) && !selectedElements.Contains(OtherCategoryValue))
            {
                selectedElements.Add(OtherCategoryValue);
                return;
            }

            if (!selectedElements.Contains(value))
                selectedElements.Add(value);
        }

        /// <summary>
        /// Creates one display part per model, awaiting each initialization in turn, and groups the
        /// parts by UniqueAssemblyId. It keeps the first part of each group, sets its Quantity to
        /// the group size, and sorts by DisplayName; for example, ids X, X, Y give two items with
        /// quantities 2 and 1. The selection lists are reset because their row indices refer to the
        /// old table.
        /// </summary>
        private async Task CreateModelsFromParts(IList<AssemblyBranchItemModel> assemblyBranchItemModels, Boolean includeHidden, CancellationToken cancellationToken)
        {
            AssemblyItems = new ObservableCollection<IChartDisplayPart>();
            _selectedItemModels = new List<AssemblyItemModel>();
            _selectedRowIndices = new List<int>();
            var displayParts = new List<IChartDisplayPart>();

            foreach (var model in assemblyBranchItemModels)
            {
                var displayPart = new T();
                await displayPart.InitializeDisplayPartAsync(model, includeHidden).ConfigureAwait(false);
                displayParts.Add(displayPart);
                // On cancellation, AssemblyItems stays empty or partly filled, and the caller's
                // next cancellation check returns early.
                if (cancellationToken.IsCancellationRequested) return;

            }
            var partBlockGroupedParts = new Dictionary<string, List<IChartDisplayPart>>();
            foreach (var part in displayParts)
            {
                var uniqueId = part.UniqueAssemblyId;
                if (partBlockGroupedParts.ContainsKey(uniqueId))
                {
                    partBlockGroupedParts[uniqueId].Add(part);
                }
                else
                {
                    partBlockGroupedParts.Add(uniqueId, new List<IChartDisplayPart>{part});
                }

                if (cancellationToken.IsCancellationRequested) return;
            }


            foreach (var partBlockName in partBlockGroupedParts.Keys)
            {
                var part = partBlockGroupedParts[partBlockName].First();
                part.Quantity = partBlockGroupedParts[partBlockName].Count;
                AssemblyItems.Add(part);
                if (cancellationToken.IsCancellationRequested) return;
            }
            // Sorting replaces the collection, so anything holding the earlier instance keeps the
            // unsorted one.
            AssemblyItems = new ObservableCollection<IChartDisplayPart>(AssemblyItems.OrderBy(a => a.DisplayName));
        }
        #endregion

        /// <summary>
        /// Sets defaults and empty placeholder series whose null titles make CreateCurrentSeries
        /// rebuild them on first use. Type labels are read from application resources, so
        /// Application.Current must exist when this runs.
        /// </summary>
        public ChartDataProvider()
        {
            _maximumCategorySeriesElements = MaximumDataLevelElements;
            _showPhysicalProperties = false;
            _hasUnfilteredData = false;
            _currentDataLevel = 1;

            ValueSeriesNames = new List<string>();
            CategorySeriesNames = new List<string>();

            SelectedCategoriesValuesBreakdownSeries = new ChartValuesBreakdownSeries()
            {
                Values = new List<List<double>>(),
            };
            SelectedTertiaryValueSeries = new ChartValueSeries()
            {
                Values = new List<double>(),
            };

            SelectedSecondaryValueSeries = new ChartValueSeries()
            {
                Values = new List<double>(),
            };

            SelectedPrimaryValueSeries = new ChartValueSeries
            {
                Values = new List<double>()
            };

            SelectedSecondaryCategorySeries = new ChartCategorySeries()
            {
                Values = new List<string>()
            };

            SelectedPrimaryCategorySeries = new ChartCategorySeries
            {
                Values = new List<string>()
            };

            PrimaryValueSeriesColors = new List<Color>();
            _primaryCategorySelectedElements = new HashSet<string>();
            _secondaryCategorySelectedElements = new HashSet<string>();

            _selectedItemModels = new List<AssemblyItemModel>();
            _selectedRowIndices = new List<int>();

            _columnNames = new List<String>();

            _typeToUomString = new Dictionary<Type, string>
            {
                { typeof(double), Application.Current.TryFindResource("Double").ToString() },
                { typeof(decimal), Application.Current.TryFindResource("Decimal").ToString() },
                { typeof(int), Application.Current.TryFindResource("Integer").ToString() },
                { typeof(Boolean), Application.Current.TryFindResource("Boolean").ToString() },
                { typeof(String), Application.Current.TryFindResource("String").ToString() },
                { typeof(DateTime), Application.Current.TryFindResource("Time").ToString() },
                { typeof(uint), Application.Current.TryFindResource("UnsignedInteger").ToString() },

            };
        }

        /// <summary>
        /// Initializes at once, without hidden items or physical properties.
        /// </summary>
        public ChartDataProvider(IList<AssemblyBranchItemModel> assemblyBranchItemModels) : this()
        {
            InitializeDataProvider(assemblyBranchItemModels, _hasUnfilteredData, _showPhysicalProperties);
        }

        /// <summary>
        /// Describes one parts table column. ColumnName is the attribute name passed to
        /// GetPropertyValue, and ColumnKey is the DataTable column and series name. MetadataType is
        /// true only for type-qualified columns, which the three-argument constructor makes.
        /// </summary>
        private readonly struct ColumnDefinition
        {
            public readonly string ColumnName;
            public readonly Type ColumnDataType;
            public readonly bool MetadataType;
            public readonly string ColumnKey;

            public ColumnDefinition(string columnName, string columnKey, Type columnDataType, bool metadataType)
            {
                ColumnName = columnName;
                ColumnDataType = columnDataType;
                MetadataType = metadataType;
                ColumnKey = columnKey;
            }

            public ColumnDefinition(string columnName, string columnKey, Type columnDataType) : this(columnName, columnKey, columnDataType, true)
            {
            }

            public ColumnDefinition(string columnName, Type columnDataType)
            {
                ColumnName = columnName;
                ColumnDataType = columnDataType;
                MetadataType = false;
                ColumnKey = columnName;
            }
        }
    }
}
