/*
 * A Metro window shell: all layout, data display and input handling are defined in markup.
 */
using MahApps.Metro.Controls;
using System.Windows;

namespace SpinFire.Common.Views {
    /// <summary>
    /// Interaction logic for PreferredReferenceSetDialogView.xaml
    /// </summary>
    public partial class PreferredReferenceSetDialogView : MetroWindow {
        public PreferredReferenceSetDialogView() {
            // Creates the controls defined in markup.
            InitializeComponent();
        }
    }
}
