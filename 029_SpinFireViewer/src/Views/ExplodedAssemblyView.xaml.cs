using MahApps.Metro.Controls;
using SpinFire.Viewer.ViewModels;

namespace SpinFire.Viewer.Views
{
    /// <summary>
    /// The exploded assembly dialog of ExplodedAssemblyViewModel. The window's closing and the
    /// slider's drag start and end go to the view model's methods of those names (the Caliburn
    /// stand-in binds only each control's usual event).
    /// </summary>
    public partial class ExplodedAssemblyView : MetroWindow
    {
        public ExplodedAssemblyView()
        {
            InitializeComponent();
        }

        private ExplodedAssemblyViewModel ViewModel => DataContext as ExplodedAssemblyViewModel;

        private void OnClosing(object sender, System.ComponentModel.CancelEventArgs e) => ViewModel?.OnClosing();

        private void OnDragStarted(object sender, System.Windows.RoutedEventArgs e) => ViewModel?.OnDragStarted();

        private void OnDragCompleted(object sender, System.Windows.RoutedEventArgs e) => ViewModel?.OnDragCompleted();
    }
}
