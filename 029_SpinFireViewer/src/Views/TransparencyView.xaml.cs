using MahApps.Metro.Controls;
using SpinFire.Viewer.ViewModels;

namespace SpinFire.Viewer.Views
{
    /// <summary>
    /// The transparency slider of TransparencyViewModel. The slider's drag start and end go to the
    /// view model's methods of those names from here, as they are the slider thumb's routed events,
    /// which Message.Attach (a control's own events only) can't reach; so one drag becomes one
    /// undoable step.
    /// </summary>
    public partial class TransparencyView : MetroWindow
    {
        public TransparencyView()
        {
            InitializeComponent();
        }

        private TransparencyViewModel ViewModel => DataContext as TransparencyViewModel;

        private void OnDragStarted(object sender, System.Windows.RoutedEventArgs e) => ViewModel?.OnDragStarted();

        private void OnDragCompleted(object sender, System.Windows.RoutedEventArgs e) => ViewModel?.OnDragCompleted();
    }
}
