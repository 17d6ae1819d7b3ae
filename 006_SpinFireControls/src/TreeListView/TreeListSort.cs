/*
 * Adds column-header sorting to a TreeListView through attached properties. Setting CanSortColumns
 * hooks header clicks and, once the view is loaded, applies the first column's preset
 * SortDirection. Each click goes through DoSort, which stores the direction on the column for the
 * header arrows and replaces the view's single SortDescription. When items implement ITreeSort,
 * DoSort also reorders the source lists in place with QuickSort, recursing through IParent
 * children. DoSortAfterItemAdded subscribes to the INotifyCollectionChanged lists reachable
 * through IParent.Children and re-sorts a list after an Add, posted to the dispatcher. The static
 * IsSortingNow flag is raised while DoSort runs, for other code to read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Threading;
using SpinFire.Controls.Comparers;

namespace SpinFire.Controls.TreeListView
{
    public static class TreeListSort
    {
        /// <summary>
        /// CanSortColumnsProperty Dependency Property
        /// </summary>
        public static readonly DependencyProperty CanSortColumnsProperty =
            DependencyProperty.RegisterAttached(
                "CanSortColumns",
            typeof(bool),
                typeof(TreeListSort),
            new FrameworkPropertyMetadata(OnCanSortColumnsChanged));

        /// <summary>
        /// CanSortProperty Dependency Property
        /// </summary>
        public static readonly DependencyProperty CanSortProperty =
            DependencyProperty.RegisterAttached(
                "CanSort",
            typeof(bool),
            typeof(TreeListSort),
            new FrameworkPropertyMetadata(true));

        /// <summary>
        /// SortDirectionProperty Dependency Property
        /// </summary>
        public static readonly DependencyProperty SortDirectionProperty =
            DependencyProperty.RegisterAttached(
                "SortDirection",
            typeof(ListSortDirection?),
            typeof(TreeListSort));

        /// <summary>
        /// SortExpressionProperty Dependency Property
        /// </summary>
        public static readonly DependencyProperty SortExpressionProperty =
            DependencyProperty.RegisterAttached(
                "SortExpression",
                typeof(string),
                typeof(TreeListSort));

        /// <summary>
        /// DefaultSortDirectionProperty Dependency Property
        /// </summary>
        public static readonly DependencyProperty DefaultSortDirectionProperty =
            DependencyProperty.RegisterAttached(
                "DefaultSortDirection",
            typeof(ListSortDirection?),
            typeof(TreeListSort));

        /// <summary>
        /// Do the sorting after an item has been added
        /// </summary>
        public static readonly DependencyProperty DoSortAfterItemAddedProperty =
            DependencyProperty.RegisterAttached(
                "DoSortAfterItemAdded",
                typeof(bool),
                typeof(TreeListSort),
                new FrameworkPropertyMetadata(false, OnDoSortAfterItemAddedChanged));

        /// <summary>
        /// Static, so it is shared by every TreeListView in the process rather than kept per view.
        /// </summary>
        private static bool _isSortingNow;

        /// <summary>
        /// Maps each watched collection to the lambda subscribed to it, so that disabling can
        /// unsubscribe that exact delegate. The weak keys let a collection be collected without an
        /// explicit removal here.
        /// </summary>
        private static readonly ConditionalWeakTable<INotifyCollectionChanged, NotifyCollectionChangedEventHandler> _collectionHandlers =
            new ConditionalWeakTable<INotifyCollectionChanged, NotifyCollectionChangedEventHandler>();

        public static bool IsSortingNow
        {
            get { return _isSortingNow; }
            set { _isSortingNow = value; }
        }

        /// <summary>
        /// OnDoSortAfterItemAddedChanged
        /// </summary>
        private static void OnDoSortAfterItemAddedChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var isEnabled = (bool)e.NewValue;
            var treeListView = (TreeListView)sender;
            // The hard cast above throws for a sender that is not a TreeListView, so this check
            // only guards against null.
            if (treeListView != null && isEnabled != (bool)e.OldValue)
            {
                // Before load, ItemsSource may not be set yet, so attaching waits for the Loaded
                // event.
                if (treeListView.IsLoaded)
                {
                    AttachCollectionChangedEventHandler(treeListView, treeListView.ItemsSource, isEnabled);
                }
                else
                {
                    treeListView.Loaded += OnDoSortAfterItemAddedLoaded;
                }
            }
        }

        private static void OnDoSortAfterItemAddedLoaded(object sender, RoutedEventArgs e)
        {
            var tlv = sender as TreeListView;

            if (tlv != null)
            {
                // ItemsSource is read at this moment, so only the lists present at load are
                // subscribed.
                AttachCollectionChangedEventHandler(tlv, tlv.ItemsSource, true);
                // Unsubscribing makes this hook one-shot, so later Loaded events do not attach
                // again.
                tlv.Loaded -= OnDoSortAfterItemAddedLoaded;
            }
        }

        /// <summary>
        /// Walks the tree depth-first. The list itself is subscribed or unsubscribed, then each
        /// IParent item's Children is handled the same way. A list that raises no change
        /// notifications is not subscribed but is still descended into.
        /// </summary>
        private static void AttachCollectionChangedEventHandler(TreeListView treeListView, IEnumerable items, bool enable)
        {
            if (items != null)
            {
                var coll = items as INotifyCollectionChanged;
                if (coll != null)
                {
                    if (enable)
                    {
                        // The lambda captures treeListView so that ItemCollectionChanged reads the
                        // view's SortDescriptions at the time of the change.
                        NotifyCollectionChangedEventHandler handler = (sender, args) => ItemCollectionChanged(sender, args, treeListView);
                        // Removing any earlier entry first lets Add succeed, since
                        // ConditionalWeakTable.Add throws on a duplicate key.
                        _collectionHandlers.Remove(coll);
                        _collectionHandlers.Add(coll, handler);
                        coll.CollectionChanged += handler;
                    }
                    else
                    {
                        // The stored delegate is removed so the handler added above is unsubscribed.
                        NotifyCollectionChangedEventHandler handler;
                        if (_collectionHandlers.TryGetValue(coll, out handler))
                        {
                            coll.CollectionChanged -= handler;
                            _collectionHandlers.Remove(coll);
                        }
                    }
                }

                // Only items present now are walked; this method does not visit children added
                // later.
                foreach (object item in items)
                {
                    var treeViewItem = item as IParent;

                    if (treeViewItem != null)
                    {
                        AttachCollectionChangedEventHandler(treeListView, treeViewItem.Children, enable);
                    }
                }
            }
        }

        private static void ItemCollectionChanged(object sender, NotifyCollectionChangedEventArgs e, TreeListView treeListView)
        {
            // Only additions trigger a re-sort, and only while a sort is active; removes, moves
            // and resets are ignored.
            if (e.Action == NotifyCollectionChangedAction.Add && treeListView.SortDescriptions.Count > 0)
            {
                // The sender is the list that changed, which may be a nested Children list. Only
                // that level and its descendants are re-sorted, through Sort.
                var collection = sender as IList;

                if (collection != null)
                {
                    // Sort asynchronously so the collection change completes first
                    Dispatcher.CurrentDispatcher.InvokeAsync(
                        () => Sort(collection, treeListView.SortDescriptions, true));
                }
            }
        }

        /// <summary>
        /// Compares two arbitrary objects
        /// </summary>
        private static decimal Compare(object xx, object yy)
        {
            // Returns a signed difference rather than -1, 0 or 1; for example, ints 7 and 3 give
            // 4, and doubles 1.5 and 2.0 give -0.5. The runtime type of yy picks the branch. Any
            // other type, or a failed cast of xx, leaves 0, so the pair counts as equal.
            decimal v = 0;

            try
            {
                if (yy is string)
                {
                    v = AlphanumericComparer.Default.Compare(xx, yy);
                }
                else if (yy is DateTime)
                {
                    var y = (DateTime)yy;
                    v = DateTime.Compare((DateTime)xx, y);
                }
                else if (yy is int)
                {
                    var y = (int)yy;
                    v = (int)xx - y;
                }
                else if (yy is float)
                {
                    var y = (float)yy;
                    // Casting a NaN or out-of-range difference to decimal throws
                    // OverflowException, which the catch below turns into 0.
                    v = (decimal)((float)xx - y);
                }
                else if (yy is double)
                {
                    var y = (double)yy;
                    v = (decimal)((double)xx - y);
                }
            }
            catch (Exception)
            {
                // Don't sort
            }

            return v;
        }

        #region Public attached properties

        /// <summary>
        /// Gets CanSortColumnsProperty property value
        /// </summary>
        [AttachedPropertyBrowsableForType(typeof(TreeListView))]
        public static bool GetCanSortColumns(DependencyObject dependencyObject)
        {
            return (bool)dependencyObject.GetValue(CanSortColumnsProperty);
        }

        /// <summary>
        /// Set CanSortColumnsProperty property value
        /// </summary>
        [AttachedPropertyBrowsableForType(typeof(TreeListView))]
        public static void SetCanSortColumns(DependencyObject dependencyObject, bool value)
        {
            dependencyObject?.SetValue(CanSortColumnsProperty, value);
        }

        /// <summary>
        /// Gets CanSortProperty property value
        /// </summary>
        [AttachedPropertyBrowsableForType(typeof(GridViewColumn))]
        public static bool GetCanSort(DependencyObject dependencyObject)
        {
            // A null object reads as the registered default, which is true.
            if (dependencyObject != null)
            {
                return (bool)dependencyObject.GetValue(CanSortProperty);
            }
            return (bool)CanSortProperty.DefaultMetadata.DefaultValue;
        }

        /// <summary>
        /// Set CanSortProperty property value
        /// </summary>
        [AttachedPropertyBrowsableForType(typeof(GridViewColumn))]
        public static void SetCanSort(DependencyObject dependencyObject, bool value)
        {
            dependencyObject?.SetValue(CanSortProperty, value);
        }

        /// <summary>
        /// Gets SortDirectionProperty property value
        /// </summary>
        [AttachedPropertyBrowsableForType(typeof(GridViewColumn))]
        public static ListSortDirection? GetSortDirection(DependencyObject dependencyObject)
        {
            if (dependencyObject != null)
            {
                return (ListSortDirection?)dependencyObject.GetValue(SortDirectionProperty);
            }
            // A null object reads as Ascending, while an unset property on a real column reads as
            // null.
            return ListSortDirection.Ascending;
        }

        /// <summary>
        /// Set SortDirectionProperty property value
        /// </summary>
        [AttachedPropertyBrowsableForType(typeof(GridViewColumn))]
        public static void SetSortDirection(DependencyObject dependencyObject, ListSortDirection? value)
        {
            dependencyObject?.SetValue(SortDirectionProperty, value);
        }

        /// <summary>
        /// Gets SortExpressionProperty property value
        /// </summary>
        [AttachedPropertyBrowsableForType(typeof(GridViewColumn))]
        public static string GetSortExpression(DependencyObject dependencyObject)
        {
            if (dependencyObject != null)
            {
                return (string)dependencyObject.GetValue(SortExpressionProperty);
            }
            // A null column gives an empty string. An unset expression on a real column gives
            // null, which GetColumnSortExpression needs in order to fall back to the binding path.
            return string.Empty;
        }

        /// <summary>
        /// Set SortExpressionProperty property value
        /// </summary>
        [AttachedPropertyBrowsableForType(typeof(GridViewColumn))]
        public static void SetSortExpression(DependencyObject dependencyObject, string value)
        {
            dependencyObject?.SetValue(SortExpressionProperty, value);
        }

        /// <summary>
        /// Gets DoSortAfterItemAddedProperty
        /// </summary>
        [AttachedPropertyBrowsableForType(typeof(TreeListView))]
        public static bool GetDoSortAfterItemAdded(DependencyObject dependencyObject)
        {
            if (dependencyObject != null)
            {
                return (bool)dependencyObject.GetValue(DoSortAfterItemAddedProperty);
            }
            return (bool) DoSortAfterItemAddedProperty.DefaultMetadata.DefaultValue;
        }

        /// <summary>
        /// Sets DoSortAfterItemAddedProperty
        /// </summary>
        [AttachedPropertyBrowsableForType(typeof(TreeListView))]
        public static void SetDoSortAfterItemAdded(DependencyObject dependencyObject, bool value)
        {
            if (dependencyObject != null)
            {
                if (GetDoSortAfterItemAdded(dependencyObject) != value)
                    dependencyObject.SetValue(DoSortAfterItemAddedProperty, value);
            }
        }

        /// <summary>
        /// Gets DefaultSortDirectionProperty property value
        /// </summary>
        [AttachedPropertyBrowsableForType(typeof(GridViewColumn))]
        public static ListSortDirection? GetDefaultSortDirection(DependencyObject dependencyObject)
        {
            if (dependencyObject != null)
            {
                return (ListSortDirection?)dependencyObject.GetValue(DefaultSortDirectionProperty);
            }
            // No default was registered for this property, so a null object reads as null.
            return (ListSortDirection?)TreeListSort.DefaultSortDirectionProperty.DefaultMetadata.DefaultValue;
        }

        /// <summary>
        /// Set DefaultSortDirectionProperty property value
        /// </summary>
        [AttachedPropertyBrowsableForType(typeof(GridViewColumn))]
        public static void SetDefaultSortDirection(DependencyObject dependencyObject, ListSortDirection? value)
        {
            if (dependencyObject != null)
            {
                var defaultSortDirection = GetDefaultSortDirection(dependencyObject);
                if (defaultSortDirection != value)
                {
                    dependencyObject.SetValue(DefaultSortDirectionProperty, value);
                }
            }
        }

        [AttachedPropertyBrowsableForType(typeof(GridViewColumn))]
        private static ListSortDirection GetColumnDefaultSortDirection(GridViewColumn col)
        {
            // Falls back to Ascending both for a null column and for a column with no
            // DefaultSortDirection.
            return col != null ? GetDefaultSortDirection(col) ?? ListSortDirection.Ascending : ListSortDirection.Ascending;
        }

        #endregion

        #region Event Handling

        private static void OnCanSortColumnsChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var treeListView = (TreeListView)sender;
            if (treeListView != null)
            {
                if ((bool)e.NewValue)
                {
                    // Listens for every bubbling ButtonBase.Click inside the view;
                    // GridViewColumnHeaderClickedHandler then filters for header clicks.
                    treeListView.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(GridViewColumnHeaderClickedHandler));

                    // A preset sort is applied now if the view is loaded; otherwise it is applied
                    // once on Loaded, when Columns and items exist.
                    if (treeListView.IsLoaded)
                    {
                        AutoSort(treeListView);
                    }
                    else
                    {
                        treeListView.Loaded += OnTlvLoaded;
                    }
                }
                else
                {
                    treeListView.RemoveHandler(ButtonBase.ClickEvent, new RoutedEventHandler(GridViewColumnHeaderClickedHandler));
                }
            }
        }

        private static void OnTlvLoaded(object sender, RoutedEventArgs e)
        {
            // Loaded is raised directly on the view, so e.Source is the TreeListView itself.
            var treeListView = (TreeListView)e.Source;
            treeListView.Loaded -= OnTlvLoaded;
            AutoSort(treeListView);
        }

        private static void AutoSort(TreeListView sender)
        {
            // Only the first column that already has a SortDirection is applied.
            var autoSortColumn = sender.Columns.FirstOrDefault(c => GetSortDirection(c) != null);
            if (autoSortColumn != null)
            {
                // With flipDirection false, the column's stored direction is reapplied instead of
                // toggled.
                DoSort(sender, autoSortColumn, false);
            }
        }

        private static void GridViewColumnHeaderClickedHandler(object sender, RoutedEventArgs e)
        {
            // OriginalSource is the header itself; clicks from other buttons in the view fail this
            // cast and are ignored.
            var headerClicked = e.OriginalSource as GridViewColumnHeader;
            if (headerClicked?.Column != null)
            {
                if (GetCanSort(headerClicked.Column))
                {
                    // The sender is the view the handler was added to in OnCanSortColumnsChanged.
                    var treeListView = sender as TreeListView;

                    if (treeListView != null)
                    {
                        DoSort(treeListView, headerClicked.Column, true);
                    }
                }
            }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Sort TreeListView when clicked on Header Column
        /// </summary>
        public static void DoSort(TreeListView treeListView, GridViewColumn newColumn, bool flipDirection)
        {
            IsSortingNow = true;

            // With flipDirection, the starting direction is the column's default; without it, the
            // stored direction wins, then the default. For example, clicking a new column with no
            // DefaultSortDirection sorts Ascending.
            ListSortDirection sortDirection = flipDirection ? GetColumnDefaultSortDirection(newColumn) : GetSortDirection(newColumn) ?? GetColumnDefaultSortDirection(newColumn);
            SortDescriptionCollection itemsSort = treeListView.SortDescriptions;

            // Get PropertyPath from Binding
            var sortPropertyPath = GetColumnSortExpression(newColumn);

            // A column with neither a SortExpression nor a Binding as DisplayMemberBinding has no
            // path, so nothing is sorted and only the refresh below runs.
            if (sortPropertyPath != null)
            {
                if (itemsSort.Count > 0)
                {
                    var currentSortDescription = itemsSort[0];

                    // Clicking the column already sorted toggles it: a stored Ascending becomes
                    // Descending, and Descending or null becomes Ascending. Without flipping, the
                    // stored direction is reapplied, defaulting to Ascending.
                    if (currentSortDescription.PropertyName == sortPropertyPath)
                    {
                        // Invert Descending
                        sortDirection = flipDirection ? 
                            (GetSortDirection(newColumn) == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending) : 
                            GetSortDirection(newColumn) ?? ListSortDirection.Ascending;
                    }
                    else
                    {
                        // Resetting
                        foreach (var col in treeListView.Columns.Where(column => GetSortDirection(column) != null))
                        {
                            // Clearing the other columns' directions removes their arrows, so only
                            // the newly sorted column shows one.
                            SetSortDirection(col, null);
                        }
                    }

                    // Only one SortDescription is kept; Sort and QuickSort read just index 0.
                    itemsSort.Clear();
                }

                // Update Arrows
                SetSortDirection(newColumn, sortDirection);

                // Actual sorting
                SortDescription newSortDescription = new SortDescription(sortPropertyPath, sortDirection);
                itemsSort.Add(newSortDescription);

                // The first item decides. If it implements ITreeSort, the source list is reordered
                // in place, which needs ItemsSource to be an IList; otherwise the ordering is left
                // to the SortDescriptions on the view.
                if(treeListView.Items.Count > 0 && treeListView.Items[0] is ITreeSort)
                {
                    Sort((IList)treeListView.ItemsSource, itemsSort, true);
                }

                IsSortingNow = false;
            }

            // Refresh rebuilds the view so that in-place reorders and the new SortDescriptions
            // become visible.
            treeListView.Items.Refresh();
        }

        /// <summary>
        /// Recursively sort TreeListView items
        /// </summary>
        /// <param name="items"></param>
        /// <param name="sortDescription"></param>
        /// <param name="useQuickSort"></param>
        /// <param name="parentTreeListViewItem"></param>
        public static void Sort(IList items, SortDescriptionCollection sortDescription, bool useQuickSort, ItemsControl parentTreeListViewItem = null)
        {
            // There are two modes. With useQuickSort, lists are reordered in place top-down
            // through IParent.Children. Otherwise, the descriptions are copied onto each realized
            // TreeListViewItem's Items, deepest levels first. With neither quick sort nor a parent
            // container, nothing happens.
            if (items == null || items.Count == 0)
            {
                return;
            }

            if (useQuickSort)
            {
                // Only the first element is tested here, but QuickSort casts every element in
                // range to ITreeSort.
                if (!(items[0] is ITreeSort))
                {
                    return;
                }

                QuickSort(items, sortDescription[0].PropertyName, sortDescription[0].Direction, 0, items.Count - 1);

                foreach (IParent root in items.OfType<IParent>())
                {
                    // Children are sorted with the same description, and this recursion passes no
                    // parent container.
                    Sort(root.Children, sortDescription, true);
                }
            }
            else if (parentTreeListViewItem != null)
            {
                foreach (var item in items.Cast<object>())
                {
                    // Items whose containers have not been generated return null and are skipped.
                    var treeItem = parentTreeListViewItem.ItemContainerGenerator.ContainerFromItem(item) as TreeListViewItem;

                    if (treeItem != null)
                    {
                        // Gives the container a layout pass so that its child containers can be
                        // found by the recursive call.
                        treeItem.UpdateLayout();

                        if (treeItem.HasItems)
                        {
                            Sort(treeItem.Items, sortDescription, false, treeItem);
                        }

                        // Existing descriptions are replaced, not merged, so each level uses the
                        // same ordering as the root.
                        treeItem.Items.SortDescriptions.Clear();

                        foreach (var sd in sortDescription)
                        {
                            treeItem.Items.SortDescriptions.Add(sd);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Retrieve the Property name from Column or DataTemplate's Property Binding 
        /// Path (if Column SortExpression is not set)
        /// </summary>
        private static string GetColumnSortExpression(GridViewColumn newColumn)
        {
#pragma warning disable CS8603 // Possible null reference return.
            // SortExpression wins when set; otherwise the path of a Binding DisplayMemberBinding
            // is used, so {Binding Name} gives Name. A null result stops DoSort from sorting.
            return GetSortExpression(newColumn) ?? (newColumn.DisplayMemberBinding as Binding)?.Path?.Path;
#pragma warning restore CS8603 // Possible null reference return.
        }

        /// <summary>
        /// QuickSort
        /// </summary>
        public static void QuickSort(IList sortingCollection, string propertyName, ListSortDirection? listSortDirection, int collectionLeft, int collectionRight)
        {
            // Iterative quicksort over the inclusive index range collectionLeft..collectionRight,
            // swapping items of the IList in place. Pending ranges wait on an explicit stack as
            // (left, right) pairs. stackPointer is always one less than the number of pairs on the
            // stack, so the outer loop ends when it drops to -1.
            int stackPointer = 0;
            var stack = new Stack<int>();
            object treeNode;

            stack.Push(collectionLeft);
            stack.Push(collectionRight);

            do
            {
                // Right was pushed last, so it is popped first.
                int right = stack.Pop();
                int left = stack.Pop();
                stackPointer--;

                do
                {
                    int storageMiddle = left;
                    int storageRight = right;
                    // The pivot is the sorting value of the middle element (range 0..9 takes index
                    // 4). It is read once, so later swaps do not change it.
                    object x = ((ITreeSort)sortingCollection[(left + right) / 2]).GetSortingValue(propertyName);

                    do
                    {
                        // Any direction other than Ascending, including null, takes the descending
                        // branch, where the comparisons are mirrored so larger values move to the
                        // front.
                        if (listSortDirection == ListSortDirection.Ascending)
                        {
                            // Ascending
                            while (Compare(x, ((ITreeSort)sortingCollection[storageRight]).GetSortingValue(propertyName)) < 0) storageRight--;
                            while (Compare(x, ((ITreeSort)sortingCollection[storageMiddle]).GetSortingValue(propertyName)) > 0) storageMiddle++;
                        }
                        else
                        {
                            // Descending
                            while (Compare(x, ((ITreeSort)sortingCollection[storageRight]).GetSortingValue(propertyName)) > 0) storageRight--;
                            while (Compare(x, ((ITreeSort)sortingCollection[storageMiddle]).GetSortingValue(propertyName)) < 0) storageMiddle++;
                        }

                        // If the indices have crossed, this pass is done. Otherwise the two
                        // misplaced items are swapped and both scans step past them.
                        if (storageMiddle <= storageRight)
                        {
                            // A swap onto the same index is skipped, but both indices still move.
                            if (storageMiddle != storageRight)
                            {
                                treeNode = sortingCollection[storageMiddle];
                                sortingCollection[storageMiddle] = sortingCollection[storageRight];
                                sortingCollection[storageRight] = treeNode;
                            }
                            storageRight--;
                            storageMiddle++;
                        }
                    }
                    while (storageRight >= storageMiddle);

                    // The right part is deferred on the stack while the loop continues on the left
                    // part; a one-element part is not pushed.
                    if (storageMiddle < right)
                    {
                        stackPointer++;
                        stack.Push(storageMiddle);
                        stack.Push(right);
                    }

                    // Narrowing to storageRight keeps partitioning the left part until it has
                    // fewer than two elements.
                    right = storageRight;
                }
                while (left < right);
            }
            while (stackPointer > -1);
        }

        #endregion
    }
}
