/*
 * A Metro window defined by its XAML, with no code-behind logic beyond construction.
 */
using MahApps.Metro.Controls;
using System.Windows;

namespace SpinFire.Common.Views {
    /// <summary>
    /// Interaction logic for CompareSettingsDialogView.xaml
    /// </summary>
    public partial class CompareSettingsDialogView : MetroWindow {
        public CompareSettingsDialogView() {
            // Creates the elements declared in markup.
            InitializeComponent();
        }
    }
}
