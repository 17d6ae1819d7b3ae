using System;
using System.Data;
using System.Threading;
using System.Windows;
using Xceed.Wpf.Toolkit.PropertyGrid;

namespace SpinFire.Common.ViewModels
{
    public partial class CentroResourceInfoViewModel
    {
        /// <summary>
        /// Adds a row (category, name, value) to the table for each row the grid shows.
        /// </summary>
        void AddPropertiesPostIndexChange(PropertyGrid propertyGrid, DataTable table, CancellationTokenSource cancellationTokenSource)
        {
            if (propertyGrid == null || propertyGrid.Visibility != Visibility.Visible)
                return;

            foreach (string column in new[] { "Category", "Name", "Value" })
            {
                if (!table.Columns.Contains(column))
                    table.Columns.Add(column);
            }

            foreach (PropertyItem item in propertyGrid.Properties)
            {
                if (cancellationTokenSource?.IsCancellationRequested ?? false)
                    return;
                if (item.Visibility == Visibility.Visible)
                    table.Rows.Add(item.Category, item.DisplayName, item.Value?.ToString());
            }
        }

        /// <summary>
        /// Shows only the rows whose name or value contains the filter text (ignoring case) and
        /// keeps them in filteredProperties; a grid left with no row is hidden. An empty filter
        /// shows every row.
        /// </summary>
        void SetFilter(PropertyGrid propertyGrid, string filterText)
        {
            if (propertyGrid == null)
                return;

            bool noFilter = string.IsNullOrWhiteSpace(filterText);
            bool anyShown = false;
            foreach (PropertyItem item in propertyGrid.Properties)
            {
                bool shown = noFilter
                             || (item.DisplayName?.IndexOf(filterText, StringComparison.CurrentCultureIgnoreCase) ?? -1) >= 0
                             || (item.Value?.ToString().IndexOf(filterText, StringComparison.CurrentCultureIgnoreCase) ?? -1) >= 0;
                item.Visibility = shown ? Visibility.Visible : Visibility.Collapsed;
                if (shown && !noFilter)
                    filteredProperties.Add(item);
                anyShown |= shown;
            }

            propertyGrid.Visibility = noFilter || anyShown ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
