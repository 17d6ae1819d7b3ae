using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace SpinFire.Controls.Utilities
{
    /// <summary>
    /// Keeps a DataGrid's selected rows and a view model's list in step: the attached SelectedItems
    /// list receives the rows the user selects, and UpdateGridRowHighlights selects in the grid the
    /// rows the list holds.
    /// </summary>
    public static class DataGridSelectedItemsUtilities
    {
        public static readonly DependencyProperty SelectedItemsProperty =
            DependencyProperty.RegisterAttached("SelectedItems", typeof(IList), typeof(DataGridSelectedItemsUtilities),
                new PropertyMetadata(null, OnSelectedItemsChanged));

        /// <summary>
        /// True while the grid is being updated from the list, so those changes are not written back.
        /// </summary>
        private static bool isUpdating;

        public static IList GetSelectedItems(DependencyObject element) => (IList)element.GetValue(SelectedItemsProperty);

        public static void SetSelectedItems(DependencyObject element, IList value) => element.SetValue(SelectedItemsProperty, value);

        private static void OnSelectedItemsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is DataGrid dataGrid)
            {
                dataGrid.SelectionChanged -= OnGridSelectionChanged;
                dataGrid.SelectionChanged += OnGridSelectionChanged;
            }
        }

        private static void OnGridSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var list = GetSelectedItems((DependencyObject)sender);
            if (isUpdating || list == null)
                return;

            foreach (var item in e.RemovedItems)
                list.Remove(item);
            foreach (var item in e.AddedItems)
                if (!list.Contains(item))
                    list.Add(item);
        }

        /// <summary>
        /// Selects exactly the given rows in the grid.
        /// </summary>
        public static void UpdateGridRowHighlights(DataGrid dataGrid, IList selectedItems)
        {
            isUpdating = true;
            try
            {
                dataGrid.SelectedItems.Clear();
                foreach (var item in selectedItems)
                    dataGrid.SelectedItems.Add(item);
            }
            finally
            {
                isUpdating = false;
            }
        }
    }
}
