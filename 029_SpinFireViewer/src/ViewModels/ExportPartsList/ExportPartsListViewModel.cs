/*
 * Backs the export parts list screen. It takes assembly item lists from the event aggregator and
 * keeps its own sort state, because in hierarchical mode the ListView's built-in sorting is
 * cleared and the rows are rebuilt by hand. It also shows or hides physical-property and attribute
 * columns, and turns the current rows and columns into a DataTable for saving or a DataGrid for
 * printing. Handle sets the complete list, then Flatten, then ListItems, whose setter re-sorts.
 * partsList is assigned only in OnViewLoaded, so the column and print methods depend on the view
 * having loaded. Column state is shared through columnByName, columnVisible, orderedColumnName and
 * ColumnTranslation.
 */
using Caliburn.Micro;
using SpinFire.Common.Messages;
using SpinFire.Common.Models.TemplatesEditor;
using SpinFire.Common.Properties;
using SpinFire.Common.Utilities;
using SpinFire.Controls.TreeListView;
using SpinFire.Controls.Utilities;
using SpinFire.Graphics.Models.Export;
using SpinFire.Viewer.Messages;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace SpinFire.Viewer.ViewModels.ExportPartsList
{
    /// <summary>
    /// Subscribes itself to the aggregator in the constructor so Handle receives item selections;
    /// Dispose removes that subscription.
    /// </summary>
    public class ExportPartsListViewModel : Screen, IHandle<ExportPartsListSelectAssemblyItemsMessage>
    {
        /// <summary>
        /// Subscription in the constructor happens only when this is non-null.
        /// </summary>
        private readonly IEventAggregator events;
        private readonly PartsListExportModel exportModel;
        /// <summary>
        /// Sort state used in hierarchical mode; CustomSort reads and replaces only entry 0, and
        /// UpdateSortDescriptions copies the ListView's sorts into it.
        /// </summary>
        private readonly SortDescriptionCollection sortDescriptions;
        /// <summary>
        /// Keyed by the column's tag, else its sort expression, else its binding path, as
        /// GetAttributesView computes it.
        /// </summary>
        private readonly Dictionary<string, GridViewColumn> columnByName;
        private readonly Dictionary<string, bool> columnVisible;
        /// <summary>
        /// Order in which columns were first registered; GetOrderedIndex uses it to find where a
        /// re-shown column belongs.
        /// </summary>
        private readonly List<string> orderedColumnName;
        /// <summary>
        /// Rows currently shown and sorted; listItems may be a smaller list than completeListItems.
        /// </summary>
        private BindableCollection<AssemblyItemPartsListViewModel> listItems;
        /// <summary>
        /// Largest list received so far; attribute refreshes iterate this so that items not
        /// currently listed are updated too.
        /// </summary>
        private BindableCollection<AssemblyItemPartsListViewModel> completeListItems;
        /// <summary>
        /// Maps an attribute designation to a generated key such as "Attribute0", which indexes
        /// AttributesValuesByDesignation on each item.
        /// </summary>
        private readonly Dictionary<string, string> columnTranslation = new Dictionary<string, string>();
        /// <summary>
        /// Null until OnViewLoaded finds the ListView named "ExportPartsList".
        /// </summary>
        private ListView partsList;
        private string columns;
        private bool showPhysicalProperties;
        /// <summary>
        /// Incremented once per AddColumnToTranslation call, so each designation gets a distinct
        /// key.
        /// </summary>
        private int columnCounter;

        public Dictionary<string, string> ColumnTranslation => columnTranslation;
        
        /// <summary>
        /// Separate from the private columnByName: it holds the attribute columns built in
        /// SetAttributesVisibility, keyed by designation, so they can be removed and re-inserted.
        /// </summary>
        public Dictionary<string, GridViewColumn> ColumnByName = new Dictionary<string, GridViewColumn>();

        /// <summary>
        /// With columnCounter at 2 this yields "Attribute2".
        /// </summary>
        public string CountString => "Attribute" + columnCounter;

        public ExportPartsListViewModel(IEventAggregator events, PartsListExportModel exportModel)
        {
            this.events = events;
            this.events?.Subscribe(this);
            sortDescriptions = new SortDescriptionCollection();
            this.exportModel = exportModel;
            listItems = new BindableCollection<AssemblyItemPartsListViewModel>();
            completeListItems = new BindableCollection<AssemblyItemPartsListViewModel>();
            columnByName = new Dictionary<string, GridViewColumn>();
            columnVisible = new Dictionary<string, bool>();
            orderedColumnName = new List<string>();
            ColumnTranslation.Clear();
        }

        public bool ShowPhysicalProperties
        {
            get
            {
                return showPhysicalProperties;
            }

            set
            {
                // oldShow is true only when the property was already on and stays on. From false
                // to true or true to false it is false, so UpdateVisibility runs; from true to
                // true the columns are left alone.
                bool oldShow = (value == true) && (showPhysicalProperties == true);
                showPhysicalProperties = value;
                NotifyOfPropertyChange(() => ShowPhysicalProperties);
                foreach (AssemblyItemPartsListViewModel itemModel in ListItems)
                    itemModel.ShowPhysicalProperties = value;
                if (value == true)
                    GetAttributesView();
                if (oldShow == false)
                    UpdateVisibility();
            }
        }

        public string Columns 
        {
            // Loaded lazily from application settings on first read; the setter writes back to the
            // same setting.
            get { return columns ?? (columns = Settings.Default.PartsListColumns); }
            set
            {
                if (value == columns)
                    return;

                columns = value;
                Settings.Default.PartsListColumns = columns;
            }
        }

        public SortDescription CurrentSort
        {
            get
            {
                // Hierarchical mode sorts manually, so its state lives in sortDescriptions;
                // flattened mode lets the ListView sort and reads its collection view.
                if (!this.Flatten)
                    return sortDescriptions.FirstOrDefault();
                return this.partsList.Items.SortDescriptions.FirstOrDefault();
            }
        }
        
        public bool Flatten
        {
            get { return this.exportModel.Flatten; }
            set
            {
                // Stored on the shared export model, so the export sees the same mode as the
                // screen.
                this.exportModel.Flatten = value;
                NotifyOfPropertyChange(() => Flatten);
            }
        }

        public BindableCollection<AssemblyItemPartsListViewModel> ListItems
        {
            get { return listItems; }
            set
            {
                listItems = value;
                // A new list is re-sorted with the current property and direction; changeDirection
                // is false so the direction is not toggled.
                if (sortDescriptions.Count != 0)
                    CustomSort(sortDescriptions[0].PropertyName, changeDirection: false);
                NotifyOfPropertyChange(() => ListItems);
            }
        }
        
        /// <summary>
        /// Fallback for GetSaveDataTable when no GridView is available: Number, Name and Quantity,
        /// bound to OrderNumber, Name and Quantity.
        /// </summary>
        private static GridViewColumnCollection GetDefaultColumns()
        {
            var columns = new GridViewColumnCollection();
            var numberColumn = new GridViewColumn
            {
                DisplayMemberBinding = new Binding("OrderNumber"),
                Header = "Number"
            };

            var nameColumn = new GridViewColumn
            {
                DisplayMemberBinding = new Binding("Name"),
                Header = "Name"
            };

            var quantityColumn = new GridViewColumn
            {
                DisplayMemberBinding = new Binding("Quantity"),
                Header = "Quantity"
            };

            columns.Add(numberColumn);
            columns.Add(nameColumn);
            columns.Add(quantityColumn);

            return columns;
        }
        
        /// <summary>
        /// Reconciles the two sort mechanisms. Hierarchical mode takes over any sorts the ListView
        /// holds and then re-sorts manually. Flattened mode pushes the stored sorts into the
        /// ListView so WPF's collection view orders the rows.
        /// </summary>
        private void UpdateSortDescriptions()
        {
            if (!this.Flatten)
            {
                if (partsList.Items.SortDescriptions.Count != 0)
                {
                    sortDescriptions.Clear();
                    foreach (SortDescription sort in partsList.Items.SortDescriptions)
                        sortDescriptions.Add(sort);
                }
                
                if (sortDescriptions.Count != 0)
                    CustomSort(sortDescriptions[0].PropertyName, changeDirection: false);
            }
            else
            {
                partsList.Items.SortDescriptions.Clear();
                foreach (var pl in sortDescriptions)
                    partsList.Items.SortDescriptions.Add(pl);
            }
        }

        /// <summary>
        /// Flags every column except the header's own column as secondary through the SortList
        /// attached property.
        /// </summary>
        private void UpdateSortedColumn(GridViewColumnHeader header)
        {
            if (header == null || partsList == null)
                return;

            foreach (GridViewColumn column in ((GridView)partsList.View).Columns)
            {
                SortList.SetIsSecondary(column, !Object.Equals(column, header.Column));
            }
        }

        /// <summary>
        /// Does nothing when flattened, because the ListView sorts then. It clears the ListView's
        /// sorts so they do not reorder the hand-built tree order. Direction rule: a new property
        /// starts Ascending; the same property toggles only when changeDirection is true. Example:
        /// with Name Ascending stored, a click on Name gives Name Descending, and a click on
        /// Quantity gives Quantity Ascending.
        /// </summary>
        private void CustomSort(string propertyName, bool changeDirection)
        {
            if (this.Flatten)
                return;

            partsList.Items.SortDescriptions.Clear();
            GridViewColumn currentColumn = null;
            foreach (GridViewColumn pl_Column in ((GridView)partsList.View).Columns)
            {
                if (SortList.GetSortExpression(pl_Column) == propertyName)
                {
                    currentColumn = pl_Column;
                    break;
                }
            }

            SortDescription newSortDescription;
            if (sortDescriptions.Count != 0)
            {
                newSortDescription = sortDescriptions[0];
                if (newSortDescription.PropertyName != propertyName)
                    newSortDescription = new SortDescription(propertyName, ListSortDirection.Ascending);
                else if (changeDirection)
                    newSortDescription = sortDescriptions[0].Direction == ListSortDirection.Ascending ?
                        new SortDescription(propertyName, ListSortDirection.Descending) :
                        new SortDescription(propertyName, ListSortDirection.Ascending);

                sortDescriptions[0] = newSortDescription;
                // currentColumn stays null if no column's sort expression matches propertyName.
                SortList.SetSortDirection(currentColumn, newSortDescription.Direction);
            }
            else
            {
                // First sort ever: stored as Ascending, and no column direction indicator is set
                // on this path.
                newSortDescription = new SortDescription(propertyName, ListSortDirection.Ascending);
                sortDescriptions.Clear();
                sortDescriptions.Add(newSortDescription);
            }

            // With fewer than two rows there is nothing to reorder. "Name" sorts the tree level by
            // level; any other property sorts only part rows and rebuilds their ancestors around
            // them.
            if (ListItems.Count < 2)
                return;
            else if (propertyName.Equals("Name"))
                SortByNameHierarchic(propertyName, newSortDescription.Direction);
            else
                SortByAttributeHierarchic(propertyName, newSortDescription.Direction);
        }

        /// <summary>
        /// Sorts only the PartsItemPartsListViewModel rows, then re-inserts each part preceded by
        /// its ancestors down from minimumLevel, adding each ancestor only once. Example: parts P1
        /// under A and P2 under B, sorted as P2, P1, give B, P2, A, P1. Rows that are not parts
        /// appear only as ancestors of some part.
        /// </summary>
        private void SortByAttributeHierarchic(string propertyName, ListSortDirection listSortDirection)
        {
            List<AssemblyItemPartsListViewModel> sortedList = new List<AssemblyItemPartsListViewModel>();
            // Minimum level is taken over all rows, so ancestors above the shallowest listed level
            // are never added.
            int minimumLevel = ListItems[0].Level;
            foreach (AssemblyItemPartsListViewModel item in ListItems)
            {
                if (item.Level < minimumLevel)
                    minimumLevel = item.Level;
                if (item is PartsItemPartsListViewModel)
                    sortedList.Add(item);
            }
            TreeListSort.QuickSort(sortedList, propertyName, listSortDirection, 0, sortedList.Count - 1);
            ListItems.Clear();
            foreach (AssemblyItemPartsListViewModel item in sortedList)
            {
                AssemblyItemPartsListViewModel itemParents = item;
                Stack<AssemblyItemPartsListViewModel> stackItems = new Stack<AssemblyItemPartsListViewModel>();
                // Climbs parents until there are none or the level drops below minimumLevel; the
                // stack then yields the outermost ancestor first.
                while ((itemParents != null) && (itemParents.Level >= minimumLevel))
                {
                    stackItems.Push(itemParents);
                    itemParents = itemParents.Parent;
                }

                while (stackItems.Count > 0)
                {
                    // Contains keeps an ancestor shared by several parts from being added again;
                    // it is a linear search on each check.
                    if (!ListItems.Contains(stackItems.Peek()))
                        ListItems.Add(stackItems.Pop());
                    else
                        stackItems.Pop();
                }
            }
        }

        /// <summary>
        /// Recursive step of the name sort. Part rows are leaves, so recursion stops there.
        /// Children are copied into a new list, so sorting leaves item.Children in its original
        /// order.
        /// </summary>
        private void SortByNameHierarchic(AssemblyItemPartsListViewModel item, string propertyName, ListSortDirection listSortDirection)
        {
            if (item == null || item is PartsItemPartsListViewModel)
                return;

            AssemblyItemPartsListViewModel[] temp = new AssemblyItemPartsListViewModel[item.Children.Count];

            item.Children.CopyTo(temp, 0);

            var list = new List<AssemblyItemPartsListViewModel>(temp);
            TreeListSort.QuickSort(list, propertyName, listSortDirection, 0, item.Children.Count - 1);
            foreach (AssemblyItemPartsListViewModel child in list)
            {
                // Rows with OrderNumber -1 are not listed, but their children are still visited
                // and may be listed.
                if (child.OrderNumber > -1)
                    ListItems.Add(child);
                SortByNameHierarchic(child, propertyName, listSortDirection);
            }
        }

        /// <summary>
        /// Starts from the item's ITreeSort sorting value and overrides it per column. In
        /// hierarchical mode Name is indented by (Level - 1) * spaceMultiplier spaces, so Level 3
        /// with multiplier 2 gives four spaces. Physical properties use the item's formatted
        /// strings, and an int zero becomes empty. The int-zero check comes before the translation
        /// lookup, so its order in the chain matters.
        /// </summary>
        private object GetAttributeValue(AssemblyItemPartsListViewModel item, string propertyName, int spaceMultiplier)
        {
            object result = ((ITreeSort)item).GetSortingValue(propertyName);

            if (propertyName.Equals("Name") && !this.Flatten)
                result = string.Format("{0}{1}", new string(' ', (item.Level - 1) * spaceMultiplier), result);
            else if (propertyName.Equals("Volume"))
                result = item.FormattedVolume;
            else if (propertyName.Equals("SurfaceArea"))
                result = item.FormattedSurfaceArea;
            else if (propertyName.Equals("Weight"))
                result = item.FormattedWeight;
            else if (propertyName.Equals("MinimumBoxDx"))
                result = item.FormattedMinimumBoxDx;
            else if (propertyName.Equals("MinimumBoxDy"))
                result = item.FormattedMinimumBoxDy;
            else if (propertyName.Equals("MinimumBoxDz"))
                result = item.FormattedMinimumBoxDz;
            else if (propertyName.Equals("MinimumBoxVolume"))
                result = item.FormattedMinimumBoxVolume;
            else if ((result is int intResult) && (intResult == 0))
                result = string.Empty;
            else if (ColumnTranslation.ContainsKey(propertyName))
                result = item.AttributesValuesByDesignation[ColumnTranslation[propertyName]];

            return result;
        }

        /// <summary>
        /// Updates the Visibility of the physical properties.
        /// </summary>
        private void UpdateVisibility()
        {
            // Toggles only physical-property columns whose recorded visibility differs from the
            // flag, so columns already in the right state are not moved.
            foreach (string name in orderedColumnName.Where(x => (x.Equals("Volume") ||
                       x.Equals("SurfaceArea") ||
                       x.Equals("Weight") ||
                       x.Equals("MinimumBoxDx") ||
                       x.Equals("MinimumBoxDy") ||
                       x.Equals("MinimumBoxDz") ||
                       x.Equals("MinimumBoxVolume"))
                       && columnVisible[x] != showPhysicalProperties))
                UpdateColumnVisibility(name, showPhysicalProperties);

        }

        /// <summary>
        /// Registers each column in the GridView under the same key GetSaveDataTable uses, marked
        /// visible and appended to the order. Keys already present are skipped, so repeated calls
        /// add only new columns.
        /// </summary>
        private void GetAttributesView()
        {
            GridViewColumnCollection columns = (partsList.View as GridView)?.Columns;
            if (columns == null)
                return;

            foreach (GridViewColumn column in columns)
            {
                string key = Tags.GetTag(column)?.ToString() ?? SortList.GetSortExpression(column) ?? ((Binding)column.DisplayMemberBinding).Path.Path;
                if (!columnByName.ContainsKey(key))
                {
                    columnByName.Add(key, column);
                    columnVisible.Add(key, true);
                    orderedColumnName.Add(key);
                }
            }
        }

        /// <summary>
        /// Counts the visible columns that precede columnName in registration order. Example: with
        /// order Number, Name, Quantity, Volume and Name hidden, Volume gets index 2. An
        /// unregistered name throws.
        /// </summary>
        private int GetOrderedIndex(string columnName)
        {
            int index = 0;
            foreach(string name in orderedColumnName)
            {
                if (name.Equals(columnName))
                    return index;
                else if (columnVisible[name])
                    index++;
            }
            throw new Exception("Column name is invalid.");
        }

        /// <summary>
        /// Refreshes the attribute collection of every item ever received, not only the listed
        /// rows.
        /// </summary>
        private void UpdateAttributesColumnsValues()
        {
            foreach (AssemblyItemPartsListViewModel item in completeListItems)
            {
                item.UpdateAttributeCollection();
            }
        }

        /// <summary>
        /// Finds the ListView and, between BeginInit and EndInit, applies the model's stored sort
        /// column and direction. UpdateSortDescriptions then sorts by hand or hands the sort to the
        /// ListView, depending on Flatten. GetAttributesView registers the view's columns
        /// afterwards.
        /// </summary>
        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);

            if (view is FrameworkElement frameworkElement)
            {
                partsList = frameworkElement.FindName("ExportPartsList") as ListView;
                GridViewColumn defaultColumn = null;
                if(partsList != null)
                {
                    partsList.BeginInit();
                    foreach (GridViewColumn column in ((GridView)partsList.View).Columns)
                    {
                        // The default column is matched by sort expression against the model's
                        // SortColumn; without a match no initial sort is applied.
                        if (SortList.GetSortExpression(column).Equals(exportModel.SortColumn))
                        {
                            defaultColumn = column;
                            break;
                        }
                    }

                    if (defaultColumn != null)
                    {
                        ListSortDirection defaultDirection = exportModel.IsAscendSort ? ListSortDirection.Ascending : ListSortDirection.Descending;
                        sortDescriptions.Add(new SortDescription(exportModel.SortColumn, defaultDirection));
                        UpdateSortedColumn((GridViewColumnHeader)defaultColumn.Header);
                        SortList.SetSortDirection(defaultColumn, defaultDirection);
                        UpdateSortDescriptions();
                    }
                    partsList.EndInit();
                }
            }
            GetAttributesView();
        }

        /// <summary>
        /// Reports progress in steps of 1 / item count. It starts at one step and adds one step per
        /// processed item; with 4 items the values are 0.25, 0.5, 0.75, 1.0 and 1.25.
        /// </summary>
        public void ComputePhysicalProperties(IEventAggregator events, CancellationToken cancellationToken)
        {
            int columnLenght = this.ListItems.Count;
            float incrementValue = 1f / columnLenght;
            float currentValue = 0;
            currentValue += incrementValue;

            // Progress goes through the events parameter rather than the subscribed field.
            events.PublishOnUIThread(new ProcessingMessageMessage($"{Application.Current.TryFindResource("CalculatingPhysicalProperties")}..."));
            events.PublishOnUIThread(new ProcessingValueMessage(currentValue));

            foreach (AssemblyItemPartsListViewModel item in ListItems)
            {
                // Checked before each item; cancelling stops the loop without any further message.
                if (cancellationToken.IsCancellationRequested)
                    return;

                double fluidVolume = item.AssemblyBranchItemModel.Volume;
                // The bounding-box outputs are discarded here.
                item.AssemblyBranchItemModel.GetMinimumBoundingBoxDimensions(out _, out _, out _, out fluidVolume);

                currentValue += incrementValue;
                events.PublishOnUIThread(new ProcessingValueMessage(currentValue));
            }
        }

        /// <summary>
        /// Updates the view with the new AssemblyItemPartsListViewModels in case the number of elements in the list
        /// is greater than the currently stored.
        /// Corrects the situation where the view does not update in case all the children of an item become visible.
        /// </summary>
        public void UpdateCompleteList(BindableCollection<AssemblyItemPartsListViewModel> list)
        {
            // Only a larger list replaces the stored one, so a shorter list keeps the previous,
            // fuller set for attribute updates.
            if (completeListItems.Count < list.Count)
            {
                completeListItems = list;
            }
        }

        /// <summary>
        /// Updates the list view with the actual model
        /// </summary>
        public void Handle(ExportPartsListSelectAssemblyItemsMessage message)
        {
            // Flatten is assigned before ListItems so the setter's re-sort sees the new mode and
            // returns early when flattened.
            UpdateCompleteList(message.Items);
            Flatten = message.Flatten;
            ListItems = message.Items;
        }
        
        /// <summary>
        /// Bound to header clicks; clicks whose original source is not a column header are ignored.
        /// changeDirection is true, so clicking the same column again reverses the order.
        /// </summary>
        public void DoCustomSort(RoutedEventArgs args)
        {
            // Check if the original input source is a GridViewColumnHeader
            if (args.OriginalSource is GridViewColumnHeader originalSource)
            {
                UpdateSortedColumn(originalSource);
                CustomSort(propertyName: SortList.GetSortExpression(originalSource.Column), changeDirection: true);
            }
        }
        
        /// <summary>
        /// Collects the rows at the shallowest level, restarting the collection whenever a
        /// shallower row appears. It sorts them, then walks each subtree depth-first, so every
        /// parent precedes its own sorted children. ListItems is rebuilt only from rows reachable
        /// from those roots.
        /// </summary>
        public void SortByNameHierarchic(string propertyName, ListSortDirection listSortDirection)
        {
            List<AssemblyItemPartsListViewModel> sortedList = new List<AssemblyItemPartsListViewModel>();
            int minimumLevel = ListItems[0].Level;
            foreach (AssemblyItemPartsListViewModel item in ListItems)
            {
                if (item.Level < minimumLevel)
                {
                    minimumLevel = item.Level;
                    sortedList.Clear();
                }
                if (item.Level == minimumLevel)
                    sortedList.Add(item);
            }

            AssemblyItemPartsListViewModel[] temp = new AssemblyItemPartsListViewModel[sortedList.Count];

            sortedList.CopyTo(temp);
            var list = new List<AssemblyItemPartsListViewModel>(temp);
            ListItems.Clear();

            if (list.Count > 1)
                TreeListSort.QuickSort(list, propertyName, listSortDirection, 0, list.Count - 1);

            foreach (AssemblyItemPartsListViewModel item in list)
            {
                if (item.OrderNumber > -1)
                    ListItems.Add(item);
                SortByNameHierarchic(item, propertyName, listSortDirection);
            }
        }

        /// <summary>
        /// Columns come from the live GridView, else the defaults; rows come from the ListView's
        /// items, else ListItems. Physical-property columns are left out unless
        /// ShowPhysicalProperties is on. Each DataColumn is named by the column key and captioned
        /// with the header text. offsetLevel becomes the spaces of indentation per level in Name.
        /// </summary>
        public DataTable GetSaveDataTable(int offsetLevel)
        {
            DataTable dataTable = new DataTable() { Locale = CultureInfo.CurrentCulture };
            dataTable.ExtendedProperties.Add("DataSource", TableModel.DataSource.PartsList);
            
            GridViewColumnCollection columns = null;
            IEnumerable<AssemblyItemPartsListViewModel> _partsList;
            if (partsList != null)
            {
                if (partsList.View is GridView view)
                    columns = view.Columns;
                // Items follow the ListView's collection view, so the order includes any sort
                // applied only by the ListView in flattened mode.
                _partsList = partsList.Items.Cast<AssemblyItemPartsListViewModel>();
            }
            else
            {
                _partsList = ListItems.AsEnumerable();
            }
            if (columns == null)
                columns = GetDefaultColumns();

            foreach (GridViewColumn column in columns)
            {
                string key = Tags.GetTag(column)?.ToString() ?? SortList.GetSortExpression(column) ?? ((Binding)column.DisplayMemberBinding).Path.Path;
                // Header text comes from the header control's content, else the SortList column
                // name, else the header's own string.
                string headerName = (column.Header as GridViewColumnHeader)?.Content.ToString() ?? SortList.GetColumnName(column) ?? column.Header.ToString();

                // && binds tighter than ||, so a column is kept when physical properties are shown
                // or its key is none of the seven names.
                if (ShowPhysicalProperties || !key.Equals("Volume") &&
                       !key.Equals("SurfaceArea") &&
                       !key.Equals("Weight") &&
                       !key.Equals("MinimumBoxDx") &&
                       !key.Equals("MinimumBoxDy") &&
                       !key.Equals("MinimumBoxDz") &&
                       !key.Equals("MinimumBoxVolume"))
                {
                    DataColumn dataColumn = new DataColumn()
                    {
                        ColumnName = key,
                        Caption = headerName
                    };
                    dataTable.Columns.Add(dataColumn);
                }
            }

            // Reached with null only when ListItems was set to null; the table then keeps its
            // columns but has no rows.
            if (_partsList == null)
                return dataTable; // return empty datatable
            
            foreach (AssemblyItemPartsListViewModel item in _partsList)
            {
                DataRow dataRow = dataTable.NewRow();
                foreach (DataColumn column in dataTable.Columns)
                {
                    // The column name is the key, so GetAttributeValue receives the same key
                    // GetAttributesView uses for that column.
                    dataRow[column.ColumnName] = GetAttributeValue(item, column.ColumnName, offsetLevel);
                }
                dataTable.Rows.Add(dataRow);
            }
            
            return dataTable;
        }

        /// <summary>
        /// Needs the view loaded, since partsList is read directly. Each DataGrid column keeps its
        /// key in SortMemberPath, which is later used to fetch cell values. Column layout is
        /// carried in a TableColumnState tag.
        /// </summary>
        public System.Windows.Controls.DataGrid GetPrintTable(int offsetLevel)
        {
            GridView view = partsList.View as GridView;
            var table = new System.Windows.Controls.DataGrid();
            if (view != null)
            {
                foreach (GridViewColumn column in view.Columns)
                {
                    var key = Tags.GetTag(column)?.ToString() ?? SortList.GetSortExpression(column) ?? ((Binding)column.DisplayMemberBinding).Path.Path;
                    string headerName = column.Header is GridViewColumnHeader header ? header.Content.ToString() : SortList.GetColumnName(column) ?? column.Header.ToString();

                    DataGridTextColumn columnDisplay = new DataGridTextColumn();

                    columnDisplay.Header = headerName;
                    columnDisplay.SortMemberPath = key;

                    TableColumnState tableColumn = new TableColumnState();
                    tableColumn.colAlignment = TextAlignment.Center;
                    tableColumn.colLevel = 0;
                    tableColumn.colEntireLines = false;
                    // Name is left-aligned at level 1 with entire lines; all other kept columns
                    // are centered at level 0.
                    if (key == "Name")
                    {
                        tableColumn.colAlignment = TextAlignment.Left;
                        tableColumn.colLevel = 1;
                        tableColumn.colEntireLines = true;
                    }
                    else if (key == "Volume" || key == "Weight" || key == "SurfaceArea" ||
                        key == "MinimumBoxDx" || key == "MinimumBoxDy" || key == "MinimumBoxDz" ||
                        key == "MinimumBoxVolume")
                    {
                        // continue skips both tagging and adding, so hidden physical-property
                        // columns never reach the print table.
                        if (ShowPhysicalProperties == false)
                            continue;
                    }
                    Tags.SetTag(columnDisplay, tableColumn);
                    table.Columns.Add(columnDisplay);
                }

                // Rows use the ListView's order, so a sort applied only by the ListView is
                // reflected here.
                foreach (AssemblyItemPartsListViewModel part in partsList.Items.Cast<AssemblyItemPartsListViewModel>())
                {
                    PrintItemViewModel row = new PrintItemViewModel();
                    row.Level = part.Level;
                    foreach (DataGridColumn column in table.Columns)
                    {
                        // Cell strings are added in column order, so each row's Columns line up
                        // with table.Columns.
                        row.Columns.Add(GetAttributeValue(part, column.SortMemberPath, offsetLevel).ToString());
                    }
                    table.Items.Add(row);
                }
            }
            // Tagged with the data source even when no GridView was found and the table is empty.
            table.Tag = TableModel.DataSource.PartsList;
            return table;
        }

        /// <summary>
        /// Handles two kinds of columns. Attribute columns (those in ColumnTranslation) are removed
        /// from or appended to the GridView through ColumnByName. Other columns stay registered and
        /// are hidden or shown with GridViewColumnUtilities. When shown, whichever column is last
        /// is moved to the index from GetOrderedIndex.
        /// </summary>
        public void UpdateColumnVisibility(string name, bool isSelected)
        {
            GridViewColumnCollection columns = (partsList.View as GridView)?.Columns;
            if (columns == null)
                return;
            if (ColumnTranslation.ContainsKey(name))
            {
                if (isSelected)
                {
                    columns.Insert(columns.Count, ColumnByName[name]);
                    columnVisible[name] = true;
                }
                else
                {
                    columns.RemoveAt(columns.IndexOf(ColumnByName[name]));
                    columnVisible[name] = false;
                }
            }
            else
            {
                if (isSelected)
                {
                    // Computed before the column is marked visible, so the count excludes the
                    // column itself. Example: with order Number, Name, Quantity and Quantity
                    // hidden, the target is 2.
                    int targetIndex = GetOrderedIndex(name);
                    GridViewColumnUtilities.SetIsVisible(columnByName[name], true);
                    columns.Move(columns.Count - 1, targetIndex);
                    columnVisible[name] = true;
                }
                else
                {
                    GridViewColumnUtilities.SetIsVisible(columnByName[name], false);
                    columnVisible[name] = false;
                }
            }
        }

        public void AddColumnToTranslation(string columnName)
        {
            // Example: the first designation maps to "Attribute0" and the next to "Attribute1".
            // Dictionary.Add throws on a repeated designation, so each designation can be added
            // once.
            ColumnTranslation.Add(columnName, CountString);
            columnCounter++;
        }

        /// <summary>
        /// Updates the list view to show or hide attributes values.
        /// </summary>
        public void SetAttributesVisibility(bool show)
        {
            // Attribute values are refreshed before their columns are shown.
            if (show)
                UpdateAttributesValuesByType();

            GridView view = partsList.View as GridView;
            if (view == null)
                return;
            GridViewColumnCollection columns = view.Columns;
            foreach (string designation in ColumnTranslation.Keys)
            {
                if (show == true)
                {
                    // Builds a column in code: its header shows the designation and its cells are
                    // TextBlocks bound to AttributesValuesByDesignation[key]. The tag is the
                    // designation, so GetAttributesView and the exports key the column by
                    // designation. Example: "Attribute0" gives the path
                    // AttributesValuesByDesignation[Attribute0].
                    if (!ColumnByName.ContainsKey(designation))
                    {
                        GridViewColumn column = new GridViewColumn();
                        GridViewColumnHeader header = new GridViewColumnHeader();
                        column.Header = header;
                        header.Content = designation;
                        column.CellTemplate = new DataTemplate();
                        column.CellTemplate.VisualTree = new FrameworkElementFactory(typeof(TextBlock));
                        string columnPath = $"AttributesValuesByDesignation[{ColumnTranslation[designation]}]";
                        column.CellTemplate.VisualTree.SetBinding(TextBlock.TextProperty, new Binding(columnPath));
                        Tags.SetTag(column, designation);
                        SortList.SetColumnName(column, designation);
                        SortList.SetSortExpression(column, columnPath);
                        columns.Insert(columns.Count, column);
                        ColumnByName.Add(designation, column);
                    }
                    else if (!columnVisible[designation])
                    {
                        columns.Insert(columns.Count, ColumnByName[designation]);
                        columnVisible[designation] = true;
                    }
                }
                else
                {
                    if (ColumnByName.ContainsKey(designation) && columnVisible[designation])
                    {
                        // Hiding removes the column from the GridView but keeps it in ColumnByName
                        // so it can be re-inserted later.
                        columns.RemoveAt(columns.IndexOf(ColumnByName[designation]));
                        columnVisible[designation] = false;
                    }
                }
            }

            if (show)
            {
                // Registers the newly created attribute columns in the tracking dictionaries,
                // marked visible.
                GetAttributesView();
            }
        }

        /// <summary>
        /// Reads the part attributes of all items and updates their attribute values.
        /// </summary>
        public void UpdateAttributesValuesByType()
        {
            foreach (AssemblyItemPartsListViewModel item in completeListItems)
            {
                // The back-reference is set on each item before GetPartAttributes runs for it.
                item.ExportPartsListViewModel = this;
                item.GetPartAttributes();
            }
            UpdateAttributesColumnsValues();
        }

        public void Dispose()
        {
            // Counterpart of the constructor's Subscribe.
            this.events.Unsubscribe(this);
        }
    }
}
