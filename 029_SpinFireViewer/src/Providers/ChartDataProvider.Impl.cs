/*
 * Turns a list of assembly branch models into chart-ready data. Display parts are built and
 * grouped, a parts DataTable is filled from their attributes, and category series (distinct string
 * values of one attribute) and value series (sums of a numeric attribute per category value) are
 * computed from AssemblyItems. The chosen series are held as names: each Update*Series method
 * changes one name, CreateCurrentSeries rebuilds whichever series no longer match, and DataUpdated
 * is raised. Selection is kept as item models plus row indices into the parts table, and
 * highlighted category values are derived from those rows before SelectionUpdated is raised.
 * Initialization must finish before any series or selection call, since these read AssemblyItems
 * and the parts table.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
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
    public partial class ChartDataProvider<T>
    {
        #region Public Methods

        #region Translation

        /// <summary>
        /// Only keys collected into _columnNames by ComputeColumnsToInclude are looked up as
        /// application resource keys. Any other name, or a key with no matching resource, comes
        /// back unchanged.
        /// </summary>
        public string GetTranslatedCategoryName(string categoryName)
        {
            if (!_columnNames.Contains(categoryName))
                return categoryName;

            return
                (Application.Current.TryFindResource(categoryName)
                    ?? categoryName)
                .ToString();
        }
        #endregion
        #region Series

        /// <summary>
        /// Returns false, with no rebuild and no event, when the name is not a known category
        /// series or is already the primary one. UpdateVisibleSeriesNames uses the return value to
        /// choose which event to raise.
        /// </summary>
        public bool UpdatePrimaryCategorySeries(string seriesName)
        {
            if (!CategorySeriesNames.Contains(seriesName) || _primaryCategorySeriesName == seriesName)
                return false;

            // Paging restarts at the first data level, because OffsetForDataLevel was counted over
            // the old category's sorted values and can exceed the new category's count.
            _currentDataLevel = 1;
            _primaryCategorySeriesName = seriesName;
            CreateCurrentSeries();
            OnDataUpdated();

            return true;
        }

        public bool UpdateSecondaryCategorySeries(string seriesName)
        {
            if (!CategorySeriesNames.Contains(seriesName) || _secondaryCategorySeriesName == seriesName)
                return false;

            // The secondary category feeds the breakdown series, which is built from the primary
            // value series, so paging is reset here too.
            _currentDataLevel = 1;
            _secondaryCategorySeriesName = seriesName;
            CreateCurrentSeries();
            OnDataUpdated();

            return true;
        }

        public bool UpdatePrimaryValueSeries(string seriesName)
        {
            if (!ValueSeriesNames.Contains(seriesName) || _primaryValueSeriesName == seriesName)
                return false;

            // A new value attribute reorders the sorted categories of the primary value series, so
            // the page offset starts over at level 1.
            _currentDataLevel = 1;
            _primaryValueSeriesName = seriesName;
            CreateCurrentSeries();
            OnDataUpdated();

            return true;
        }

        public bool UpdateSecondaryValueSeries(string seriesName)
        {
            if (!ValueSeriesNames.Contains(seriesName) || _secondaryValueSeriesName == seriesName)
                return false;

            // The data level is kept here: the secondary and tertiary value series reuse the
            // primary value series' categories, so their paging does not change.
            _secondaryValueSeriesName = seriesName;
            CreateCurrentSeries();
            OnDataUpdated();

            return true;
        }

        /// <summary>
        /// Follows the same rules as UpdateSecondaryValueSeries, but for the third value series.
        /// That series feeds SelectedTertiaryValueSeries and the complete series set.
        /// </summary>
        public bool UpdateTertiaryValueSeries(String seriesName)
        {
            if (!ValueSeriesNames.Contains(seriesName) || _tertiaryValueSeriesName == seriesName)
                return false;

            _tertiaryValueSeriesName = seriesName;
            CreateCurrentSeries();
            OnDataUpdated();

            return true;
        }
        #endregion

        #region Selection
        /// <summary>
        /// Toggles one primary category value in the selection. An unselected value either replaces
        /// the selection, or is added to it when Control is held and rows are already selected. A
        /// selected value is removed together with its parts and rows. The value may be the
        /// OtherCategoryValue label, which stands for every value folded into the primary value
        /// series' other bucket.
        /// </summary>
        public void SetSelectedItem(string primarySeriesValue, Boolean isControlPressed = false)
        {
            // While this flag is true, ChartUpdateInProgress makes UpdateSelectedItems return at
            // once. Selection changes reported back during this method therefore leave the lists
            // alone. The flag is cleared only after the SelectionUpdated handlers have run.
            _chartUpdateInProgress = true;

            if (!_primaryCategorySelectedElements.Contains(primarySeriesValue))
            {
                // An empty row list counts as no selection, so Control with nothing selected also
                // starts a fresh selection.
                if (!isControlPressed || _selectedRowIndices.Count == 0)
                {
                    _selectedItemModels = new List<AssemblyItemModel>();
                    _selectedRowIndices = new List<int>();
                    _primaryCategorySelectedElements = new HashSet<string> { primarySeriesValue };
                }
                else
                {
                    _primaryCategorySelectedElements.Add(primarySeriesValue);
                }

                // Every matching part adds its model, but only the first matching attribute value
                // is remembered. For the other bucket, which covers several underlying values, row
                // indices are gathered for that first value only.
                var selectionFound = false;
                var primarySelectionValue = string.Empty;

                foreach (var part in AssemblyItems)
                {
                    // A part whose primary attribute is missing or not a string gives null here,
                    // which never matches.
                    var value = part.GetPropertyValue(_primaryCategorySeriesName, null) as string;
                    if (!IsMatchingPrimaryCategorySelection(primarySeriesValue, value)) continue;
                    _selectedItemModels.Add(part.AssemblyBranchItem);
                    if (selectionFound) continue;

                    primarySelectionValue = value;
                    selectionFound = true;
                }

                if (selectionFound)
                    SetDataRowIndicesIfSelected(primarySelectionValue);
            }
            else
            {
                // Deselection removes each matching part's model and every row with that part's
                // Name. It then drops the value from the highlighted set.
                foreach (var displayPart in AssemblyItems)
                {
                    var value = displayPart.GetPropertyValue(_primaryCategorySeriesName, null) as string;
                    if (!IsMatchingPrimaryCategorySelection(primarySeriesValue, value)) continue;

                    RemoveSelectionModel(displayPart);
                }

                _primaryCategorySelectedElements.Remove(primarySeriesValue);
            }

            OnSelectionUpdated();
            _chartUpdateInProgress = false;
        }

        /// <summary>
        /// Replaces the selection with the parts whose primary and secondary attributes equal the
        /// given pair. Unlike SetSelectedItem, it does not touch the highlighted category sets or
        /// the update-in-progress flag.
        /// </summary>
        public void SetSelectedBreakdown(string primarySeriesValue, string secondarySeriesValue)
        {
            _selectedItemModels = new List<AssemblyItemModel>();
            _selectedRowIndices = new List<int>();

            var selectionFound = false;
            var primarySelectionValue = string.Empty;
            foreach (var part in AssemblyItems)
            {
                var primaryValue = part.GetPropertyValue(_primaryCategorySeriesName, null) as string;
                var secondaryValue = part.GetPropertyValue(_secondaryCategorySeriesName, null) as string;

                if (primaryValue == null || primaryValue != primarySeriesValue || secondaryValue == null
                    || secondaryValue != secondarySeriesValue) continue;
                _selectedItemModels.Add(part.AssemblyBranchItem);
                if (selectionFound) continue;
                primarySelectionValue = primaryValue;
                selectionFound = true;
            }

            if (selectionFound)
            {
                SetDataRowIndicesIfSelected(primarySelectionValue);
                // Rows are first gathered by primary value, then narrowed to those whose secondary
                // column equals the secondary value. For example, primary "Steel" rows 2, 5 and 7
                // with secondary values "A", "B" and "A", filtered on "A", leave rows 2 and 7.
                _selectedRowIndices = _selectedRowIndices
                    .Where(row => _partsDataTable.Rows[row][_secondaryCategorySeriesName] as string == secondarySeriesValue)
                    .ToList();
            }

            OnSelectionUpdated();
        }

        #endregion

        #region Data

        public void InitializeDataProvider(IList<AssemblyBranchItemModel> assemblyBranchItemModels, Boolean includeHidden = false, Boolean showPhysicalProperties = false)
        {
            // Blocks the caller until the asynchronous initialization finishes. The token comes
            // from a new source that nothing cancels, so the run is never cut short.
            InitializeDataProviderAsync(assemblyBranchItemModels, new CancellationTokenSource().Token, includeHidden, showPhysicalProperties).ConfigureAwait(false).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Rebuilds all data from the given models in stages: it filters hidden items, creates or
        /// trims display parts, derives columns and the parts table, resets the series names to
        /// Name and Quantity, rebuilds the series, and raises DataUpdated on the UI thread.
        /// Cancellation is checked between stages and returns early, which can leave the provider
        /// partly rebuilt.
        /// </summary>
        public async Task InitializeDataProviderAsync(IList<AssemblyBranchItemModel> assemblyBranchItemModels, CancellationToken cancellationToken, Boolean includeHidden = false, Boolean showPhysicalProperties = false)
        {
            // Computed before the field is overwritten. It is true only when physical properties
            // were shown and this call turns them off.
            var physicalPropertiesRemoved = _showPhysicalProperties && !showPhysicalProperties;

            // Both flags are stored before the early returns. The MaximumCategorySeriesElements
            // setter re-initializes from these fields, so it sees the latest choice even when this
            // call has no items.
            _hasUnfilteredData = includeHidden;
            _showPhysicalProperties = showPhysicalProperties;

            // A null or empty list leaves the previous data, series and selection in place.
            if (assemblyBranchItemModels == null) return;
            if (!assemblyBranchItemModels.Any()) return;
            if (cancellationToken.IsCancellationRequested) return;
            // Unless hidden items are wanted, only items whose IsVisible is true are kept. The
            // result is stored for later re-initialization.
            _assemblyBranchItemModels = includeHidden ? assemblyBranchItemModels : assemblyBranchItemModels.Where(a => a.IsVisible == true).ToList();

            if (cancellationToken.IsCancellationRequested) return;

            // Switching physical properties off strips them from the existing display parts
            // instead of creating new ones, so AssemblyItems and its grouping are reused as they
            // are.
            if (physicalPropertiesRemoved)
                await ReinitializeDataProviderWithoutPhysicalProperties(cancellationToken).ConfigureAwait(false);
            else
                await CreateModelsFromParts(_assemblyBranchItemModels, _showPhysicalProperties, cancellationToken).ConfigureAwait(false);

            if (cancellationToken.IsCancellationRequested) return;

            // Order matters here. ComputeColumnsToInclude fills _columnNames, which
            // BuildPartsDataTable needs for captions. updateCategoryColumnMappings sets the
            // key-to-name mapping that later series lookups use.
            var columnsToInclude = ComputeColumnsToInclude(_showPhysicalProperties);
            updateCategoryColumnMappings(columnsToInclude);
            BuildPartsDataTable(columnsToInclude);

            SetInitialSeriesNamesToCategoryName();
            // After a fresh build, every series is recreated. After only removing physical
            // properties, a series is recreated only where its names differ, which after the reset
            // above means any series not already on Name and Quantity.
            CreateCurrentSeries(!physicalPropertiesRemoved);

            // Execute.OnUIThreadAsync runs the DataUpdated handlers on the UI thread, because
            // after ConfigureAwait(false) this method may continue off that thread.
            await Execute.OnUIThreadAsync(OnDataUpdated);
        }

        /// <summary>
        /// Removes physical properties part by part, awaiting each one. On cancellation, the
        /// remaining parts keep theirs.
        /// </summary>
        private async Task ReinitializeDataProviderWithoutPhysicalProperties(CancellationToken cancellationToken)
        {
            foreach (var assemblyItem in AssemblyItems)
            {
                await assemblyItem.RemovePhysicalPropertiesAsync();
                if (cancellationToken.IsCancellationRequested) return;
            }
        }

        /// <summary>
        /// Matches the row's Name column against each display part's DisplayName and returns the
        /// first match's AssemblyBranchItem. It returns null when nothing matches or the row has no
        /// string name.
        /// </summary>
        public AssemblyItemModel GetAssemblyItemForRow(DataRow selectedRow)
        {
            var name = selectedRow["Name"] as string;
            var assemblyBranchItem = AssemblyItems
                .Where(a => a.DisplayName == name)
                .Select(a => a.AssemblyBranchItem)
                .FirstOrDefault();

            return assemblyBranchItem;
        }

        /// <summary>
        /// Applies selection changes reported from outside: added models and their rows are
        /// appended, removed ones are dropped, and highlighted category values are recomputed from
        /// the rows. It returns at once while SetSelectedItem is running.
        /// </summary>
        public void UpdateSelectedItems(IList<AssemblyItemModel> addedItems, IList<AssemblyItemModel> removedItems)
        {
            if (ChartUpdateInProgress) return;

            AddSelectionModel(addedItems);
            RemoveSelectionModel(removedItems);
            // Must follow the list updates, since highlighting is derived only from
            // _selectedRowIndices.
            SetSelectionHighlighting();

            SelectionUpdated?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Replaces the whole selection with the given models, then rebuilds highlighting and
        /// raises SelectionUpdated.
        /// </summary>
        public void SetSelectedItems(List<AssemblyItemModel> selectedItems)
        {
            _selectedItemModels = new List<AssemblyItemModel>();
            _selectedRowIndices = new List<int>();
            AddSelectionModel(selectedItems);
            SetSelectionHighlighting();

            SelectionUpdated?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Shows or hides one column in the visible series lists. A name not in CategorySeriesNames
        /// is treated as a value column. Adding a name does not check for duplicates.
        /// </summary>
        public void UpdateVisibleSeriesNames(string columnName, Boolean isMakingVisible)
        {
            var isCategoryColumn = CategorySeriesNames.Contains(columnName);
            Boolean sendPrimarySelectionChangedNotification = false;
            if (isMakingVisible)
            {
                if (isCategoryColumn)
                    VisibleCategorySeriesNames.Add(columnName);
                else
                    VisibleValueSeriesNames.Add(columnName);
            }
            else
            {
                if (isCategoryColumn)
                {
                    // Hiding the column that drives the primary series first switches the primary
                    // series to the first other visible name. First throws
                    // InvalidOperationException when no other visible name is left.
                    if (columnName.Equals(SelectedPrimaryCategorySeries.Title))
                        sendPrimarySelectionChangedNotification = UpdatePrimaryCategorySeries(VisibleCategorySeriesNames.First(a => a != columnName));

                    VisibleCategorySeriesNames.Remove(columnName);
                }
                else
                {
                    if (columnName.Equals(SelectedPrimaryValueSeries.Title))
                        sendPrimarySelectionChangedNotification = UpdatePrimaryValueSeries(VisibleValueSeriesNames.First(a => a != columnName));

                    VisibleValueSeriesNames.Remove(columnName);
                }
            }
             

            // When the primary series was switched, UpdatePrimary* returned true and already
            // raised DataUpdated, and SelectionUpdated is raised here. In every other case,
            // VisibleSelectionUpdated is raised.
            if (sendPrimarySelectionChangedNotification)
            {
                SelectionUpdated?.Invoke(this, EventArgs.Empty);
            }
            else
            {
                VisibleSelectionUpdated?.Invoke(this, EventArgs.Empty);
            }
        }
        #endregion

        #endregion

        #region Private Methods

        #region Values
        /// <summary>
        /// Maps a series name (a ColumnKey) back to the attribute name that parts store it under.
        /// For example, key "A_B" made from attribute "A.B" returns "A.B". Unknown names, and calls
        /// made before the mapping exists, return the input.
        /// </summary>
        private string GetOriginalCategoryName(string currentCategoryName)
        {
            if (_categoryToColumnNameMapping == null || !_categoryToColumnNameMapping.ContainsKey(currentCategoryName))
                return currentCategoryName;

            return _categoryToColumnNameMapping[currentCategoryName];
        }

        /// <summary>
        /// Takes the first part whose attribute under categorySeriesName equals the value and
        /// parses that part's "Color" attribute with ColorConverter. Returns White when no part
        /// matches.
        /// </summary>
        private Color GetColorFor(string primarySeriesValue, string categorySeriesName)
        {
            foreach (var displayPart in AssemblyItems)
                if (displayPart.PartAttributesByName.TryGetValue(categorySeriesName, out var partAttribute) &&
                    primarySeriesValue == partAttribute.AttributesModel?.Value)
                {
                    var converter = ColorConverter.ConvertFromString(displayPart.PartAttributesByName["Color"].AttributesModel.Value);
                    if (converter != null)
                        return (Color)converter;
                }

            return Colors.White;
        }

        /// <summary>
        /// Sums the value attribute over parts whose category attribute equals comparisonElement,
        /// skipping parts without that attribute. For example, two "Steel" parts with Quantity 2
        /// and 3 give 5.0 for ("Quantity", "Material", "Steel").
        /// </summary>
        private double GetChartValueFor(string valueSeriesName, string categorySeriesName, string comparisonElement)
        {
            var summedValues = 0.0;

            foreach (var displayPart in AssemblyItems)
            {
                if (!displayPart.PartAttributesByName.ContainsKey(categorySeriesName))
                    continue;

                if (comparisonElement != displayPart.PartAttributesByName[categorySeriesName].AttributesModel.Value)
                    continue;

                summedValues += displayPart.GetAttributePropertyValueAsDouble(valueSeriesName);
            }

            return summedValues;
        }
        #endregion

        #region Series
        /// <summary>
        /// Name and Quantity are required columns, so these defaults always exist in the parts
        /// table after initialization.
        /// </summary>
        private void SetInitialSeriesNamesToCategoryName()
        {
            var name = "Name";
            _primaryCategorySeriesName = name;
            _secondaryCategorySeriesName = name;
            var quantity = "Quantity";
            _primaryValueSeriesName = quantity;
            _secondaryValueSeriesName = quantity;
            _tertiaryValueSeriesName = quantity;
        }

        /// <summary>
        /// Appends and never clears: each row whose primary category column equals the value is
        /// added. Callers reset _selectedRowIndices first when replacing a selection.
        /// </summary>
        private void SetDataRowIndicesIfSelected(string value)
        {
            for (var row = 0; row < _partsDataTable.Rows.Count; ++row)
            {
                var categoryValue = _partsDataTable.Rows[row][_primaryCategorySeriesName] as string;
                if (categoryValue != value) continue;
                _selectedRowIndices.Add(row);
            }
        }

        /// <summary>
        /// Removes the part's model and every row index whose Name column equals the part's Name.
        /// Rows of other parts with the same name are therefore deselected too.
        /// </summary>
        private void RemoveSelectionModel(IChartDisplayPart removedDisplayPart)
        {
            var columnKey = "Name";
            _selectedItemModels.Remove(removedDisplayPart.AssemblyBranchItem);
            var name = removedDisplayPart.GetPropertyValue(columnKey, null) as string;

            for (var row = 0; row < _partsDataTable.Rows.Count; ++row)
                if (_partsDataTable.Rows[row][columnKey] as string == name)
                    _selectedRowIndices.Remove(row);
        }

        /// <summary>
        /// Null never matches. For the other bucket label, a value matches when it was folded into
        /// the primary value series' other bucket. For any other label, only exact equality
        /// matches.
        /// </summary>
        private bool IsMatchingPrimaryCategorySelection(string primarySeriesValue, string value)
        {
            var result = value != null;

            if (primarySeriesValue != OtherCategoryValue)
            {
                if (value != primarySeriesValue)
                    result = false;
            }
            else
            {
                if (!SelectedPrimaryValueSeries.OtherCategoryValues.Contains(value))
                    result = false;
            }

            return result;
        }

        private void OnDataUpdated()
        {
            DataUpdated?.Invoke();
        }

        private void OnSelectionUpdated()
        {
            SelectionUpdated?.Invoke(this, EventArgs.Empty);
        }
        #endregion
        /// <summary>
        /// Rebuilds each selected series only when forced or when its stored titles differ from the
        /// current series names; an unchanged series keeps its old values. The order is required:
        /// category series first, then the primary value series, whose categories and other-bucket
        /// values the secondary and tertiary series reuse. The complete set and the breakdown come
        /// last, because they read the primary series built above.
        /// </summary>
        private void CreateCurrentSeries(Boolean createNewCategorySeries = false)
        {
            if (createNewCategorySeries || SelectedPrimaryCategorySeries.Title == null || SelectedPrimaryCategorySeries.Title != _primaryCategorySeriesName)
                SelectedPrimaryCategorySeries = CreateChartCategorySeriesFor(_primaryCategorySeriesName);

            if (createNewCategorySeries || SelectedSecondaryCategorySeries.Title == null || SelectedSecondaryCategorySeries.Title != _secondaryCategorySeriesName)
                SelectedSecondaryCategorySeries = CreateChartCategorySeriesFor(_secondaryCategorySeriesName);

            if (createNewCategorySeries
                || SelectedPrimaryValueSeries.Category == null
                || SelectedPrimaryValueSeries.Category != _primaryCategorySeriesName
                || SelectedPrimaryValueSeries.Title == null
                || SelectedPrimaryValueSeries.Title != _primaryValueSeriesName)
            {
                SelectedPrimaryValueSeries = CreateChartValueSeriesFor(_primaryValueSeriesName, SelectedPrimaryCategorySeries);
            }

            // The secondary and tertiary series are grouped by the primary category too, so their
            // Category is compared with the primary category name.
            if (createNewCategorySeries
                || SelectedSecondaryValueSeries.Category == null
                || SelectedSecondaryValueSeries.Category != _primaryCategorySeriesName
                || SelectedSecondaryValueSeries.Title == null
                || SelectedSecondaryValueSeries.Title != _secondaryValueSeriesName)
            {
                SelectedSecondaryValueSeries = CreateChartValueSeriesFor(_secondaryValueSeriesName, SelectedPrimaryValueSeries.Categories,
                    SelectedPrimaryValueSeries.OtherCategoryValues, SelectedPrimaryCategorySeries);
            }

            if (createNewCategorySeries
                || SelectedTertiaryValueSeries.Category == null
                || SelectedTertiaryValueSeries.Category != _primaryCategorySeriesName
                || SelectedTertiaryValueSeries.Title == null
                || SelectedTertiaryValueSeries.Title != _tertiaryValueSeriesName)
            {
                SelectedTertiaryValueSeries = CreateChartValueSeriesFor(_tertiaryValueSeriesName, SelectedPrimaryValueSeries.Categories,
                    SelectedPrimaryValueSeries.OtherCategoryValues, SelectedPrimaryCategorySeries);
            }

            if (createNewCategorySeries
                || SelectedCompleteValueSeries.Category == null
                || SelectedCompleteValueSeries.Category != _primaryCategorySeriesName
                || SelectedCompleteValueSeries.PrimaryValuesTitle == null
                || SelectedCompleteValueSeries.PrimaryValuesTitle != _primaryValueSeriesName
                || SelectedCompleteValueSeries.SecondaryValuesTitle == null
                || SelectedCompleteValueSeries.SecondaryValuesTitle != _secondaryValueSeriesName
                || SelectedCompleteValueSeries.TertiaryValuesTitle == null
                || SelectedCompleteValueSeries.TertiaryValuesTitle != _tertiaryValueSeriesName)
            {
                SelectedCompleteValueSeries = CreateChartValueSeriesFor(_primaryValueSeriesName, _secondaryValueSeriesName, _tertiaryValueSeriesName,
                    SelectedPrimaryCategorySeries);
            }

            if (createNewCategorySeries
                || SelectedCategoriesValuesBreakdownSeries.PrimaryCategory == null
                || SelectedCategoriesValuesBreakdownSeries.PrimaryCategory != _primaryCategorySeriesName
                || SelectedCategoriesValuesBreakdownSeries.SecondaryCategory == null
                || SelectedCategoriesValuesBreakdownSeries.SecondaryCategory != _secondaryCategorySeriesName
                || SelectedCategoriesValuesBreakdownSeries.Title == null
                || SelectedCategoriesValuesBreakdownSeries.Title != _primaryValueSeriesName
            )
            {
                SelectedCategoriesValuesBreakdownSeries = ComputeValuesBreakdownSeries(_primaryValueSeriesName, SelectedPrimaryCategorySeries, SelectedSecondaryCategorySeries, SelectedPrimaryValueSeries);
            }
        }

        /// <summary>
        /// Builds three parallel value lists over every value of the category series, with no
        /// paging, limit or other bucket. For example, categories [A, B] give three lists of two
        /// sums each.
        /// </summary>
        private CompleteChartValueSeriesSet CreateChartValueSeriesFor(string primaryValueSeriesName,
            string secondaryValueSeriesName, string tertiaryValueSeriesName, ChartCategorySeries chartCategorySeries)
        {
            var primaryValues = new List<double>();
            var secondaryValues = new List<double>();
            var tertiaryValues = new List<double>();
            var categories = new List<string>();

            foreach (var category in chartCategorySeries.Values)
            {
                categories.Add(category);
                primaryValues.Add(GetChartValueFor(primaryValueSeriesName, GetOriginalCategoryName(chartCategorySeries.Title), category));
                secondaryValues.Add(GetChartValueFor(secondaryValueSeriesName, GetOriginalCategoryName(chartCategorySeries.Title), category));
                tertiaryValues.Add(GetChartValueFor(tertiaryValueSeriesName, GetOriginalCategoryName(chartCategorySeries.Title), category));
            }

            return new CompleteChartValueSeriesSet
            {
                PrimaryValuesTitle = primaryValueSeriesName,
                SecondaryValuesTitle = secondaryValueSeriesName,
                TertiaryValuesTitle = tertiaryValueSeriesName,
                Category = chartCategorySeries.Title,
                PrimaryValues = primaryValues,
                SecondaryValues = secondaryValues,
                TertiaryValues = tertiaryValues,
                Categories = categories
            };
        }

        /// <summary>
        /// Builds a grid of sums: one row per primary category of dataSeries, up to
        /// MaximumCategorySeriesElements rows. Each row has one column per secondary value kept by
        /// OrderAndLimitClassChartValueSeriesList, ordered by overall total, largest first.
        /// Values[i][k] is the sum for the i-th primary category and the k-th kept secondary value.
        /// </summary>
        private ChartValuesBreakdownSeries ComputeValuesBreakdownSeries(string valueSeriesName,
            ChartCategorySeries primaryCategorySeries, ChartCategorySeries secondaryCategorySeries,
            ChartValueSeries dataSeries)
        {
            var breakdownValues = new List<List<double>>();

            var primaryCategoryName = GetOriginalCategoryName(primaryCategorySeries.Title);
            var secondaryCategoryName = GetOriginalCategoryName(secondaryCategorySeries.Title);

            var primaryCategoryValues = new List<string>();

            var valueById = CreateChartValuesBreakdownSeriesMapping(valueSeriesName, secondaryCategorySeries, dataSeries, primaryCategoryValues,
                                                    primaryCategoryName, secondaryCategoryName);

            // Totals each secondary index over all primary rows. For example, {0: {0: 2, 1: 5}, 1:
            // {0: 1, 1: 0}} gives {0: 3, 1: 5}, so after ordering, secondary index 1 comes first.
            var overallValuesBySecondaryCategory = new Dictionary<int, double>();

            foreach (var dictionary in valueById.Values)
                foreach (var keyValuePair in dictionary)
                    if (!overallValuesBySecondaryCategory.ContainsKey(keyValuePair.Key))
                        overallValuesBySecondaryCategory.Add(keyValuePair.Key, keyValuePair.Value);
                    else
                        overallValuesBySecondaryCategory[keyValuePair.Key] += keyValuePair.Value;

            var overallValuesList = OrderAndLimitClassChartValueSeriesList(overallValuesBySecondaryCategory);

            // Kept indices are mapped back to their names, so the labels line up with the columns
            // of each breakdown row.
            var secondaryCategoryValues = overallValuesList.Select(a => secondaryCategorySeries.Values[a.Key]).ToList();

            for (int i = 0; i < dataSeries.Categories.Count && i < MaximumCategorySeriesElements; ++i)
            {
                var breakdownValuesList = new List<double>();

                foreach (var keyValuePair in overallValuesList)
                    breakdownValuesList.Add(valueById[i][keyValuePair.Key]);
                
                breakdownValues.Add(breakdownValuesList);
            }

            return new ChartValuesBreakdownSeries()
            {
                PrimaryCategory = primaryCategorySeries.Title,
                SecondaryCategory = secondaryCategorySeries.Title,
                PrimaryCategoryValues = primaryCategoryValues,
                SecondaryCategoryValues = secondaryCategoryValues,
                Title = valueSeriesName,
                Values = breakdownValues
            };
        }

        /// <summary>
        /// Sorts by total descending and keeps at most MaximumCategorySeriesElements entries. It
        /// then drops totals of zero or less, so secondary values with no contribution never
        /// appear.
        /// </summary>
        private List<KeyValuePair<int, double>> OrderAndLimitClassChartValueSeriesList(Dictionary<int, double> overallValuesBySecondaryCategory)
        {
            var sortedValuesList = overallValuesBySecondaryCategory.ToList().OrderByDescending(a => a.Value).ToList();

            if (sortedValuesList.Count > MaximumCategorySeriesElements)
                sortedValuesList = sortedValuesList.Take(MaximumCategorySeriesElements).ToList();

            return sortedValuesList.Where(a => a.Value > 0).ToList();
        }

        /// <summary>
        /// Returns a map from primary index to (secondary index to sum), and appends each visited
        /// primary category to primaryCategoryValues in the same order. Every secondary value gets
        /// an entry, even a zero sum, so the lookup in ComputeValuesBreakdownSeries always finds
        /// its key. The cost grows as primary count × secondary count × part count.
        /// </summary>
        private Dictionary<int, Dictionary<int, double>> CreateChartValuesBreakdownSeriesMapping(string valueSeriesName,
            ChartCategorySeries secondaryCategorySeries, ChartValueSeries dataSeries, List<string> primaryCategoryValues, string primaryCategoryName,
            string secondaryCategoryName)
        {
            var valueById = new Dictionary<int, Dictionary<int, double>>();

            for (int i = 0; i < dataSeries.Categories.Count && i < MaximumCategorySeriesElements; ++i)
            {
                var primaryCategoryValue = dataSeries.Categories[i];
                primaryCategoryValues.Add(primaryCategoryValue);
                var valuesBySecondaryCategory = new Dictionary<int, double>();

                for (int j = 0; j < secondaryCategorySeries.Values.Count; ++j)
                {
                    var secondaryCategoryValue = secondaryCategorySeries.Values[j];
                    var summedValues = 0.0;
                    foreach (var displayPart in AssemblyItems)
                    {
                        if (!displayPart.PartAttributesByName.ContainsKey(primaryCategoryName) ||
                            !displayPart.PartAttributesByName.ContainsKey(secondaryCategoryName))
                            continue;
                        if (primaryCategoryValue != displayPart.PartAttributesByName[primaryCategoryName].AttributesModel.Value ||
                            secondaryCategoryValue != displayPart.PartAttributesByName[secondaryCategoryName].AttributesModel.Value)
                            continue;

                        summedValues += displayPart.GetAttributePropertyValueAsDouble(valueSeriesName);
                    }

                    valuesBySecondaryCategory.Add(j, summedValues);
                }

                valueById.Add(i, valuesBySecondaryCategory);
            }

            return valueById;
        }

        /// <summary>
        /// Computes one value per given category, up to MaximumCategorySeriesElements values. It
        /// then appends an other-bucket entry summing all otherCategoryValues, when there are any.
        /// It is used for the secondary and tertiary series so they follow the primary series'
        /// categories.
        /// </summary>
        private ChartValueSeries CreateChartValueSeriesFor(string valueSeriesName, List<string> categoryList, List<string> otherCategoryValues, ChartCategorySeries chartCategorySeries)
        {
            var otherCategoryValue = OtherCategoryValue;
            var categories = new List<string>();
            var values = new List<double>();
            for (var i = 0; i < categoryList.Count && i < MaximumCategorySeriesElements; i += 1)
            {
                var category = categoryList[i];
                var value = GetChartValueFor(valueSeriesName, GetOriginalCategoryName(chartCategorySeries.Title), category);
                categories.Add(category);

                values.Add(value);
            }

            if (otherCategoryValues.Any())
            {
                var sum = otherCategoryValues.Sum(a => GetChartValueFor(valueSeriesName, GetOriginalCategoryName(chartCategorySeries.Title), a));
                categories.Add(otherCategoryValue);
                values.Add(sum);
            }

            return new ChartValueSeries
            {
                Title = valueSeriesName,
                Category = chartCategorySeries.Title,
                Values = values,
                Categories = categories,
                OtherCategoryValues = otherCategoryValues
            };
        }

        /// <summary>
        /// Computes the primary value series as a sum per category value. With
        /// MaximumCategorySeriesElements or more values, it also sorts, pages by data level and
        /// folds the remainder into an other bucket. It refills PrimaryValueSeriesColors with one
        /// color per category series value, in category series order before any sorting.
        /// </summary>
        private ChartValueSeries CreateChartValueSeriesFor(string valueSeriesName, ChartCategorySeries chartCategorySeries)
        {
            var sourceCategoryName = GetOriginalCategoryName(chartCategorySeries.Title);

            PrimaryValueSeriesColors.Clear();
            var categoryValues = new List<KeyValuePair<string, double>>();
            foreach (var secondaryCategoryElement in chartCategorySeries.Values)
            {
                var dataValueForElement = 0.0;
                foreach (var displayPart in AssemblyItems)
                {
                    if (!displayPart.PartAttributesByName.ContainsKey(sourceCategoryName))
                        continue;
                    var secondaryCategoryValue = secondaryCategoryElement;
                    var secondaryExpression = displayPart.PartAttributesByName[sourceCategoryName];
                    if (secondaryCategoryValue != secondaryExpression.AttributesModel.Value)
                        continue;
                    dataValueForElement += displayPart.GetAttributePropertyValueAsDouble(valueSeriesName);
                }
                categoryValues.Add(new KeyValuePair<string, double>(secondaryCategoryElement, dataValueForElement));
                PrimaryValueSeriesColors.Add(GetColorFor(secondaryCategoryElement, sourceCategoryName));
            }

            var otherCategoryValues = new List<string>();
            List<double> values;
            List<string> categories;

            // Below the limit, the values stay in category series order and the data level has no
            // effect.
            if (categoryValues.Count < MaximumCategorySeriesElements)
            {
                values = categoryValues.Select(a => a.Value).ToList();
                categories = categoryValues.Select(a => a.Key).ToList();
            }
            else
            {
                var chartValuesLimited = new List<KeyValuePair<string, double>>();
                var nthElement = 0;
                var nthOtherCategoryElement = 0.0;

                // Sorted descending, the first Max + offset entries are kept and the rest go into
                // the other bucket. For example, Max 32 at level 2 with 100 values keeps 64 and
                // folds 36. It then skips the first 32, leaving 32 values plus the other entry.
                foreach (var keyValuePair in categoryValues.OrderByDescending(a => a.Value))
                {
                    if (nthElement >= MaximumCategorySeriesElements + OffsetForDataLevel)
                    {
                        nthOtherCategoryElement += keyValuePair.Value;
                        // Every folded name is recorded, even when its value is zero, so selection
                        // and highlighting can map these names to the other bucket.
                        otherCategoryValues.Add(keyValuePair.Key);
                    }
                    else
                    {
                        chartValuesLimited.Add(keyValuePair);
                    }

                    nthElement += 1;
                }

                // The bucket appears only when its total is positive, though otherCategoryValues
                // is filled either way.
                if (nthOtherCategoryElement > 0.0)
                {
                    var otherCategory = OtherCategoryValue;
                    chartValuesLimited.Add(new KeyValuePair<string, double>(otherCategory, nthOtherCategoryElement));
                }
                values = new List<double>();
                categories = new List<string>();
                for (var i = OffsetForDataLevel; i < chartValuesLimited.Count; i += 1)
                {
                    values.Add(chartValuesLimited[i].Value);
                    categories.Add(chartValuesLimited[i].Key);
                }
            }

            return new ChartValueSeries
            {
                Title = valueSeriesName,
                Category = chartCategorySeries.Title,
                Values = values,
                Categories = categories,
                OtherCategoryValues = otherCategoryValues
            };
        }

        #endregion

        #region Categories
        /// <summary>
        /// Returns the distinct string values of one attribute across AssemblyItems, in order of
        /// first appearance. When the name finds no values, it is retried through the mapping from
        /// column key to source attribute name. A key such as "A_B" thereby finds values stored
        /// under "A.B".
        /// </summary>
        private ChartCategorySeries CreateChartCategorySeriesFor(String sourceCategoryName)
        {
            var categoryValues = new List<string>();
            CreateChartCategorySeriesAndUpdateListOfValues(sourceCategoryName, categoryValues);
            
            if (!categoryValues.Any() && _categoryToColumnNameMapping != null && _categoryToColumnNameMapping.ContainsKey(sourceCategoryName))
            {
                CreateChartCategorySeriesAndUpdateListOfValues(_categoryToColumnNameMapping[sourceCategoryName], categoryValues);
            }

            return new ChartCategorySeries
            {
                Title = sourceCategoryName,
                Values = categoryValues
            };
        }

        private void CreateChartCategorySeriesAndUpdateListOfValues(string columnName, List<string> listOfValuesToUpdate)
        {
            foreach (var displayPart in AssemblyItems)
            {
                if (!displayPart.PartAttributesByName.ContainsKey(columnName))
                    continue;

                var attributeName = displayPart.PartAttributesByName[columnName];

                // Only attributes whose metadata type is String contribute values. Each value
                // appears once, however many parts carry it.
                if (attributeName.AttributesModel.Type != MetadataType.String) continue;
                var str = attributeName.AttributesModel.Value;
                if (!listOfValuesToUpdate.Contains(str))
                    listOfValuesToUpdate.Add(str);
            }
        }
        #endregion

        #region Data
        /// <summary>
        /// Builds the parts table: one column per definition, named by ColumnKey with a translated
        /// caption, plus an IsSelected flag. Rows are added one per display part in AssemblyItems
        /// order, so a row index equals the part's position in AssemblyItems.
        /// </summary>
        private void BuildPartsDataTable(List<ColumnDefinition> includedColumns)
        {
            var partsDataTable = new DataTable(PartsTableName) { Locale = CultureInfo.CurrentCulture };
            foreach (var columnDefinition in includedColumns)
            {
                var systemColumn = new DataColumn
                {
                    ColumnName = columnDefinition.ColumnKey,
                    DataType = columnDefinition.ColumnDataType,
                    Caption = GetTranslatedCategoryName(columnDefinition.ColumnKey)
                };
                partsDataTable.Columns.Add(systemColumn);
            }

            partsDataTable.Columns.Add("IsSelected", typeof(Boolean));

            foreach (var displayPart in AssemblyItems)
            {
                var newRow = partsDataTable.NewRow();
                foreach (var columnDefinition in includedColumns)
                {
                    // A value whose runtime type differs from the column's type is replaced: value
                    // types get their default (0 for int), other types an empty string. Every cell
                    // thus matches its column's DataType.
                    var value = displayPart.GetPropertyValue(columnDefinition.ColumnName, columnDefinition.ColumnDataType);
                    if (value.GetType() == columnDefinition.ColumnDataType)
                        newRow[columnDefinition.ColumnKey] = value;
                    else if (columnDefinition.ColumnDataType.IsValueType)
                        newRow[columnDefinition.ColumnKey] = Activator.CreateInstance(columnDefinition.ColumnDataType);
                    else
                        newRow[columnDefinition.ColumnKey] = string.Empty;
                }
                newRow["IsSelected"] = false;
                partsDataTable.Rows.Add(newRow);
            }
            _partsDataTable = partsDataTable;
            // The list is stored by reference. A later re-initialization clears and refills the
            // same _columnNames, and those changes show through this property of the old table as
            // well.
            _partsDataTable.ExtendedProperties.Add("ColumnsToTranslate", _columnNames);
        }

        /// <summary>
        /// Splits columns into value series (any type except string and Boolean) and category
        /// series (string or Boolean columns). It rebuilds both key-name mappings and makes every
        /// series visible.
        /// </summary>
        private void updateCategoryColumnMappings(List<ColumnDefinition> includedColumns)
        {
            ValueSeriesNames = includedColumns.Where(a => a.ColumnDataType != typeof(string) && a.ColumnDataType != typeof(Boolean)).Select(a => a.ColumnKey)
                .ToList();

            CategorySeriesNames = new List<string>();
            foreach (var columnToInclude in includedColumns.Where(a => a.ColumnDataType == typeof(string) || a.ColumnDataType == typeof(Boolean)))
            {
                // Columns with zero or one distinct string value are left out of the category
                // series; Name is kept even then.
                if (columnToInclude.ColumnKey == "Name" || CreateChartCategorySeriesFor(columnToInclude.ColumnName).Values.Count > 1)
                    CategorySeriesNames.Add(columnToInclude.ColumnKey);
            }

            _categoryToColumnNameMapping = new Dictionary<string, string>(includedColumns.Count);
            _columnNameToCategories = new Dictionary<string, string>(includedColumns.Count);

            foreach (var columnToInclude in includedColumns)
            {
                // When two definitions share a key or a source name, the first one keeps the
                // mapping.
                if (!_categoryToColumnNameMapping.ContainsKey(columnToInclude.ColumnKey))
                    _categoryToColumnNameMapping.Add(columnToInclude.ColumnKey, columnToInclude.ColumnName);

                if (!_columnNameToCategories.ContainsKey(columnToInclude.ColumnName))
                    _columnNameToCategories.Add(columnToInclude.ColumnName, columnToInclude.ColumnKey);
            }

            VisibleCategorySeriesNames = new List<string>(CategorySeriesNames);
            VisibleValueSeriesNames = new List<string>(ValueSeriesNames);
        }
        #endregion
    }
}
