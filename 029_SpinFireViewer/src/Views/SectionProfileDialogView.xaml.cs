using MahApps.Metro.Controls;
using SpinFire.Viewer.ViewModels;
using System.Windows;

namespace SpinFire.Viewer.Views
{
    /// <summary>
    /// The section profiles of SectionProfileDialogViewModel in the ProfileList list view the view
    /// model looks up (each column's tag names the profile property exported for it). Selection
    /// changes, visibility clicks and right clicks go to the view model's methods of those names
    /// (the Caliburn stand-in binds only each control's usual event).
    /// </summary>
    public partial class SectionProfileDialogView : MetroWindow
    {
        public SectionProfileDialogView()
        {
            InitializeComponent();
        }

        private SectionProfileDialogViewModel ViewModel => DataContext as SectionProfileDialogViewModel;

        private void OnSelectionChanged(object sender, RoutedEventArgs e) => ViewModel?.OnSelectionChanged();

        private void OnVisibilityClick(object sender, RoutedEventArgs e) => ViewModel?.OnVisibilityClick();

        private void OnRightClick(object sender, RoutedEventArgs e) => ViewModel?.OnRightClick();
    }
}
