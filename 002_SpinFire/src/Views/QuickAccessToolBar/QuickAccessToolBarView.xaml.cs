using System.Windows;
using System.Windows.Controls;
using SpinFire.ViewModels.QuickAccessToolBar;

namespace SpinFire.Views.QuickAccessToolBar
{
    /// <summary>
    /// Interaction logic for QuickAccessToolBarView.xaml
    /// </summary>
    public partial class QuickAccessToolBarView : UserControl
    {
        public QuickAccessToolBarView()
        {
            // Builds the layout from the markup file; child elements exist only afterwards.
            InitializeComponent();
        }

        // A button runs its item's action; the context menu lists the actions to show and the
        // customisation dialog (More Commands).
        private void OnItemClick(object sender, RoutedEventArgs e)
        {
            (DataContext as QuickAccessToolBarViewModel)?.OnItemClicked(((FrameworkElement)sender).DataContext as QuickAccessToolBarItemViewModel);
        }

        private void OnContextMenuOpened(object sender, RoutedEventArgs e)
        {
            (DataContext as QuickAccessToolBarViewModel)?.ContextMenuOpened(sender, e);
        }
    }
}
