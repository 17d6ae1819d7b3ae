using System.ComponentModel;
using System.Windows;

namespace SpinFire.Controls.Utilities
{
    /// <summary>
    /// Sorting attached to a list column: the property it sorts by, its direction, whether it is a
    /// secondary sort, and the column's name.
    /// </summary>
    public static class SortList
    {
        public static readonly DependencyProperty SortExpressionProperty =
            DependencyProperty.RegisterAttached("SortExpression", typeof(string), typeof(SortList));

        public static readonly DependencyProperty SortDirectionProperty =
            DependencyProperty.RegisterAttached("SortDirection", typeof(ListSortDirection?), typeof(SortList));

        public static readonly DependencyProperty IsSecondaryProperty =
            DependencyProperty.RegisterAttached("IsSecondary", typeof(bool), typeof(SortList));

        public static readonly DependencyProperty ColumnNameProperty =
            DependencyProperty.RegisterAttached("ColumnName", typeof(string), typeof(SortList));

        public static string GetSortExpression(DependencyObject element) => (string)element.GetValue(SortExpressionProperty);

        public static void SetSortExpression(DependencyObject element, string value) => element.SetValue(SortExpressionProperty, value);

        public static void SetSortDirection(DependencyObject element, ListSortDirection? value) => element.SetValue(SortDirectionProperty, value);

        public static void SetIsSecondary(DependencyObject element, bool value) => element.SetValue(IsSecondaryProperty, value);

        public static string GetColumnName(DependencyObject element) => (string)element.GetValue(ColumnNameProperty);

        public static void SetColumnName(DependencyObject element, string value) => element.SetValue(ColumnNameProperty, value);
    }
}
