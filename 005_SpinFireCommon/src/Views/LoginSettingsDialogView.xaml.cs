/*
 * A Metro window with markup-only content; construction loads that markup and nothing more.
 */
using MahApps.Metro.Controls;
using System.Windows;

namespace SpinFire.Common.Views {
    /// <summary>
    /// Interaction logic for LoginSettingsDialogView.xaml
    /// </summary>
    public partial class LoginSettingsDialogView : MetroWindow {
        public LoginSettingsDialogView() {
            // Named elements exist only after this returns.
            InitializeComponent();
        }
    }
}
