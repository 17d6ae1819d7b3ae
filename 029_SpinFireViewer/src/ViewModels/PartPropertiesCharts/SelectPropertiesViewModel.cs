/*
 * Drives a dialog where the user picks which data grid columns, and which chart series, are
 * visible. Each grid column is wrapped in a ColumnData, and changing its IsSelected raises
 * PropertyChanged, which Column_PropertyChanged handles. That handler shows or hides the grid
 * column and, for series names, updates the chart data provider. PopulateColumnVisibilityChecklist
 * must run before the dialog is activated, because OnActivate attaches the handlers to
 * AllColumnData and OnDeactivate detaches them. Deselecting the only visible primary category or
 * value series is undone and a message is shown.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Caliburn.Micro;
using SpinFire.Viewer.Interfaces;
using MessageBox = SpinFire.Controls.MessageBox.MessageBox;

namespace SpinFire.Viewer.ViewModels.PartPropertiesCharts
{
    public class SelectPropertiesViewModel : Screen
    {
        /// <summary>
        /// Pairs a grid column with its checkbox state; Name is the header text and serves both as
        /// a resource key and as the match against chart series names.
        /// </summary>
        public class ColumnData : PropertyChangedBase
        {
            private bool _isSelected;

            private string _name;

            private DataGridColumn _column;

            public string Name
            {
                get
                {
                    return _name;
                }
                set
                {
                    _name = value;
                }
            }

            public string DisplayName
            {
                get
                {
                    // Falls back to the raw name when no resource has that key, e.g. a header
                    // "Volume" with no resource displays as "Volume".
                    object localText = Application.Current.TryFindResource(Name);
                    return (localText != null) ? localText.ToString() : Name;
                }
            }

            public bool IsSelected
            {
                get
                {
                    return _isSelected;
                }
                set
                {
                    // No equality check, so setting the same value still fires
                    // Column_PropertyChanged when handlers are attached.
                    _isSelected = value;
                    NotifyOfPropertyChange(() => IsSelected);
                }
            }

            public DataGridColumn Column
            {
                get
                {
                    return _column;
                }
                set
                {
                    _column = value;
                }
            }

            public ColumnData(DataGridColumn dataGridColumn, bool isSelected = true)
            {
                Name = dataGridColumn.Header.ToString();
                Column = dataGridColumn;
                // At construction no handler is attached yet, so this notification does not touch
                // the column's Visibility.
                IsSelected = isSelected;
            }
        }

        private readonly IChartDataProvider _dataProvider;

        private readonly PartPropertiesChartsViewModel _partPropertiesChartsViewModel;

        /// <summary>
        /// These private properties read the provider on every access, so they always reflect its
        /// current primary series and name lists.
        /// </summary>
        private string _currentPrimaryCategorySeriesName
        {
            get
            {
                return _dataProvider.SelectedPrimaryCategorySeries.Title;
            }
        }

        private string _currentPrimaryValueSeriesName
        {
            get
            {
                return _dataProvider.SelectedPrimaryValueSeries.Title;
            }
        }

        private List<string> _categorySeriesNames
        {
            get { return _dataProvider.CategorySeriesNames; }
        }

        private List<string> _valueSeriesNames
        {
            get { return _dataProvider.ValueSeriesNames; }
        }

        private List<string> _visibleCategorySeriesNames
        {
            get { return _dataProvider.VisibleCategorySeriesNames; }
        }

        private List<string> _visibleValueSeriesNames
        {
            get { return _dataProvider.VisibleValueSeriesNames; }
        }

        private BindableCollection<ColumnData> _allColumnData;
        public BindableCollection<ColumnData> AllColumnData
        {
            get
            {
                return _allColumnData;
            }
            set
            {
                _allColumnData = value;
                NotifyOfPropertyChange(() => AllColumnData);
            }
        }

        private void Column_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ColumnData column = sender as ColumnData;

            // A column is a chart key when its name is in either the category or the value series
            // list; only such columns update the provider.
            bool isChartKey = _categorySeriesNames.Contains(column.Name) || _valueSeriesNames.Contains(column.Name);

            // Select
            if (column.IsSelected)
            {
                column.Column.Visibility = Visibility.Visible;
                if (isChartKey)
                {
                    _dataProvider.UpdateVisibleSeriesNames(column.Name, true);
                }
            }
            // Deselect
            else
            {
                // Can't uncheck last value
                if (IsValueNotLastVisibleChart(column.Name))
                {
                    // Hidden keeps the column's layout slot, whereas Collapsed would remove it.
                    column.Column.Visibility = Visibility.Hidden;
                    if (isChartKey)
                    {
                        _dataProvider.UpdateVisibleSeriesNames(column.Name, false);
                    }
                }
                else
                {
                    // Update view
                    DisconnectEventHandlers();
                    // Handlers are detached so that restoring the checkbox does not re-enter the
                    // select branch; the column's visibility and the provider's visible-series
                    // list stay as they are.
                    column.IsSelected = true;
                    ConnectEventHandlers();

                    MessageBox.Show(Application.Current.TryFindResource("CurrentSelectionMustContainValueAndCategory").ToString(),
                        Application.Current.TryFindResource("SelectProperties").ToString(), MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }
        }

        /// <summary>
        /// Returns true when deselection is allowed. For a name other than the primary category, it
        /// is blocked only when the name is the primary value and exactly one value series is
        /// visible. For the primary category, it is blocked when exactly one category is visible.
        /// Example: primary value "Mass" with visible values ["Mass"] gives false.
        /// </summary>
        private bool IsValueNotLastVisibleChart(string propertyName)
        {
            if (!propertyName.Equals(_currentPrimaryCategorySeriesName))
            {
                return !propertyName.Equals(_currentPrimaryValueSeriesName) || (_visibleValueSeriesNames.Count != 1);
            }
            return _visibleCategorySeriesNames.Count != 1;
        }

        // Static method for displaying a dialog from the ViewModel
        public static void OpenSelectPropertiesSystemDialog(IWindowManager windowManager, SelectPropertiesViewModel selectPropertiesViewModel)
        {
            // The title is set from the resource before the dialog is shown through the window
            // manager.
            selectPropertiesViewModel.DisplayName = Application.Current.TryFindResource("SelectProperties").ToString();
            windowManager.ShowDialog(selectPropertiesViewModel);
        }

        // Connect the event handlers for the columns
        public void ConnectEventHandlers()
        {
            foreach (var column in AllColumnData)
            {
                // Each call adds another subscription, so Connect and Disconnect must stay paired
                // or the handler runs more than once per change.
                column.PropertyChanged += new PropertyChangedEventHandler(Column_PropertyChanged);
            }
        }

        // Disconnect the event handlers for the columns
        public void DisconnectEventHandlers()
        {
            foreach (var column in AllColumnData)
            {
                // A new delegate for the same method and target compares equal, so this removes
                // one earlier subscription.
                column.PropertyChanged -= new PropertyChangedEventHandler(Column_PropertyChanged);
            }
        }

        protected override void OnActivate()
        {
            base.OnActivate();
            // AllColumnData must already be populated here, because the loop reads it.
            ConnectEventHandlers();
        }

        protected override void OnDeactivate(bool close)
        {
            DisconnectEventHandlers();
            base.OnDeactivate(close);
        }

        public SelectPropertiesViewModel(IChartDataProvider dataProvider, PartPropertiesChartsViewModel partPropertiesChartsViewModel = null)
        {
            _dataProvider = dataProvider;
            _partPropertiesChartsViewModel = partPropertiesChartsViewModel;
        }

        public virtual void OnKeyDown(KeyEventArgs e)
        {
            // Key presses go to the parent charts view model when one was supplied; with none they
            // are ignored.
            _partPropertiesChartsViewModel?.OnKeyDown(e);
        }

        public void PopulateColumnVisibilityChecklist(ObservableCollection<DataGridColumn> columns)
        {
            // Assigns the backing field directly, so no AllColumnData change notification is
            // raised; the columns are then added through the getter into this new collection.
            _allColumnData = new BindableCollection<ColumnData>();

            foreach (DataGridColumn column in columns)
            {
                // A column whose header is "IsSelected" is left out of the list.
                if (!"IsSelected".Equals(column.Header))
                {
                    AllColumnData.Add(new ColumnData(column));
                }
            }
        }

        // ResetDefaults button
        public void ResetGridAndChart()
        {
            // Columns
            foreach (var column in AllColumnData)
            {
                if (!"IsSelected".Equals(column.Column.Header) && !column.IsSelected)
                {
                    // With handlers attached, each change runs Column_PropertyChanged, which makes
                    // the column visible and adds chart-key names to the visible series.
                    column.IsSelected = true;
                }
            }
            //Charts
            _dataProvider.UpdatePrimaryCategorySeries(_categorySeriesNames[0]);
            // Both series name lists must be non-empty, because the first entry of each becomes
            // the primary series.
            _dataProvider.UpdatePrimaryValueSeries(_valueSeriesNames[0]);
        }

        // Clear button
        public void ClearGridAndChart()
        {
            //Columns
            foreach (ColumnData column in AllColumnData)
            {
                // The current primary category and value columns are skipped, so they stay
                // selected and the chart keeps a category and a value.
                if (!column.Name.Equals(_currentPrimaryCategorySeriesName) && !column.Name.Equals(_currentPrimaryValueSeriesName) && column.IsSelected)
                {
                    column.IsSelected = false;
                }
            }

            // Shown after every clear, whatever was deselected.
            MessageBox.Show(Application.Current.TryFindResource("CurrentSelectionMustContainValueAndCategory").ToString(),
                Application.Current.TryFindResource("SelectProperties").ToString(), MessageBoxButton.OK, MessageBoxImage.Information);
        }

        public List<bool> GetCurrentColumnVisibility()
        {
            // The order follows AllColumnData, so the result lines up by index with
            // UpdateAfterLanguageChange.
            return AllColumnData.Select(c => c.IsSelected).ToList();
        }

        public void UpdateAfterLanguageChange(List<bool> columnVisibility)
        {
            for (int i = 0; i < columnVisibility.Count; i++)
            {
                // Sets only grid column visibility by index, leaving IsSelected and the provider
                // as they are. For example, [true, false] makes the first column Visible and the
                // second Hidden. The list must not be longer than AllColumnData.
                AllColumnData[i].Column.Visibility = columnVisibility[i] ? Visibility.Visible : Visibility.Hidden;
            }
        }

        public void CloseSelection()
        {
            // Closing deactivates the screen, which runs OnDeactivate and detaches the column
            // handlers.
            TryClose();
        }
    }
}
