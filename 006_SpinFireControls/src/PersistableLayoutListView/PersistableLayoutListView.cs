using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace SpinFire.Controls.PersistableLayoutListView
{
    /// <summary>
    /// A list view whose grid columns keep their order and widths while the program runs: the
    /// layout is stored under the list's name when it unloads and put back when a list of the same
    /// name loads again.
    /// </summary>
    public class PersistableLayoutListView : ListView
    {
        static readonly Dictionary<string, List<KeyValuePair<string, double>>> layouts = new Dictionary<string, List<KeyValuePair<string, double>>>();

        public PersistableLayoutListView()
        {
            Loaded += (sender, e) => RestoreLayout();
            Unloaded += (sender, e) => SaveLayout();
        }

        string LayoutKey => string.IsNullOrEmpty(Name) ? null : (Window.GetWindow(this)?.GetType().FullName + "." + Name);

        static string ColumnKey(GridViewColumn column) => column.Header?.ToString() ?? string.Empty;

        void SaveLayout()
        {
            if (LayoutKey == null || !(View is GridView gridView))
                return;
            layouts[LayoutKey] = gridView.Columns.Select(c => new KeyValuePair<string, double>(ColumnKey(c), c.Width)).ToList();
        }

        void RestoreLayout()
        {
            if (LayoutKey == null || !(View is GridView gridView) || !layouts.TryGetValue(LayoutKey, out var layout))
                return;
            for (int target = 0; target < layout.Count; target++)
            {
                var column = gridView.Columns.FirstOrDefault(c => ColumnKey(c) == layout[target].Key);
                if (column == null)
                    continue;
                int current = gridView.Columns.IndexOf(column);
                if (current != target && target < gridView.Columns.Count)
                    gridView.Columns.Move(current, target);
                column.Width = layout[target].Value;
            }
        }
    }
}
