using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using SpinFire.Viewer.ViewModels.Analysis.RuleBasedColoring;

namespace SpinFire.Viewer.Views.Analysis.RuleBasedColoring
{
    /// <summary>
    /// The rule-based colouring results in their plainest form: the match, no-match and
    /// not-available tables (a row picks its part in the 3D view) and Copy, Export and Close,
    /// bound to a RuleBasedColoringResultsViewModel.
    /// </summary>
    public class RuleBasedColoringResultsView : Window
    {
        public DataGrid MatchTable { get; }
        public DataGrid NoMatchTable { get; }
        public DataGrid NotAvailableTable { get; }

        public RuleBasedColoringResultsView()
        {
            Width = 700;
            Height = 500;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            var tables = new StackPanel();
            MatchTable = NewTable(tables, "Match", "MatchDataTable", "IsMatchVisible", "MatchRowIndex", vm => vm.SelectMatchPart());
            NoMatchTable = NewTable(tables, "NoMatch", "NoMatchDataTable", "IsNoMatchVisible", "NoMatchRowIndex", vm => vm.SelectNoMatchPart());
            NotAvailableTable = NewTable(tables, "NotAvailable", "NotAvailableDataTable", "IsNotAvailableVisible", "NotAvailableRowIndex", vm => vm.SelectNotAvailablePart());

            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(NewButton("Copy", () => ViewModel?.Copy()));
            buttons.Children.Add(NewButton("Export", () => ViewModel?.Export()));
            buttons.Children.Add(NewButton("Close", () => ViewModel?.Cancel()));
            PreviewKeyDown += (s, e) => ViewModel?.OnKeyDown(e);
            Closing += (s, e) => ViewModel?.OnClosing();

            var content = new DockPanel();
            DockPanel.SetDock(buttons, Dock.Bottom);
            content.Children.Add(buttons);
            content.Children.Add(new ScrollViewer { Content = tables });
            Content = content;
        }

        private RuleBasedColoringResultsViewModel ViewModel => DataContext as RuleBasedColoringResultsViewModel;

        private DataGrid NewTable(Panel panel, string headerKey, string tablePath, string visibilityPath, string rowIndexPath, System.Action<RuleBasedColoringResultsViewModel> select)
        {
            var header = new TextBlock { Text = Application.Current?.TryFindResource(headerKey) as string ?? headerKey, Margin = new Thickness(4) };
            header.SetBinding(VisibilityProperty, new Binding(visibilityPath));
            var table = new DataGrid { AutoGenerateColumns = true, IsReadOnly = true, SelectionMode = DataGridSelectionMode.Single };
            table.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(tablePath));
            table.SetBinding(VisibilityProperty, new Binding(visibilityPath));
            table.SetBinding(System.Windows.Controls.Primitives.Selector.SelectedIndexProperty, new Binding(rowIndexPath) { Mode = BindingMode.OneWayToSource });
            table.SelectionChanged += (s, e) => { if (table.SelectedIndex >= 0 && ViewModel != null) select(ViewModel); };
            panel.Children.Add(header);
            panel.Children.Add(table);
            return table;
        }

        private static Button NewButton(string resourceKey, System.Action action)
        {
            var button = new Button { Content = Application.Current?.TryFindResource(resourceKey) ?? resourceKey, MinWidth = 75, Margin = new Thickness(4) };
            button.Click += (s, e) => action();
            return button;
        }
    }
}
