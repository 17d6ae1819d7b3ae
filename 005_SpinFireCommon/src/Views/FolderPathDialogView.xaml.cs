/*
 * A Metro window whose constructor only loads the layout declared in its markup.
 */
using MahApps.Metro.Controls;
using System.Windows;

namespace SpinFire.Common.Views {
    /// <summary>
    /// Interaction logic for FolderPathDialogView.xaml
    /// </summary>
    public partial class FolderPathDialogView : MetroWindow {
        public FolderPathDialogView() {
            // Without this call the window is empty.
            InitializeComponent();
        }
    }
}
