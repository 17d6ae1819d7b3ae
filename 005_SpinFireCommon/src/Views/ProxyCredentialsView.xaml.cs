/*
 * A Metro window whose constructor just loads the controls described in its XAML file.
 */
using MahApps.Metro.Controls;
using System.Windows;

namespace SpinFire.Common.Views {
    /// <summary>
    /// Interaction logic for ProxyCredentialsView.xaml
    /// </summary>
    public partial class ProxyCredentialsView : MetroWindow {
        public ProxyCredentialsView() {
            // This must come before any access to those controls.
            InitializeComponent();
        }
    }
}
