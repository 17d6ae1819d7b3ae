using MahApps.Metro.Controls;
using SpinFire.Viewer.ViewModels;

namespace SpinFire.Viewer.Views
{
    /// <summary>
    /// The exploded assembly dialog of ExplodedAssemblyViewModel. The window's closing goes to the
    /// view model's OnClosing; the slider's drag start and end go to the view model's methods of
    /// those names from here, as they are the slider thumb's routed events, which Message.Attach
    /// (a control's own events only) can't reach.
    /// </summary>
    public partial class ExplodedAssemblyView : MetroWindow
    {
        public ExplodedAssemblyView()
        {
            InitializeComponent();
        }

        private ExplodedAssemblyViewModel ViewModel => DataContext as ExplodedAssemblyViewModel;

        private void OnDragStarted(object sender, System.Windows.RoutedEventArgs e) => ViewModel?.OnDragStarted();

        private void OnDragCompleted(object sender, System.Windows.RoutedEventArgs e) => ViewModel?.OnDragCompleted();
    }
}
