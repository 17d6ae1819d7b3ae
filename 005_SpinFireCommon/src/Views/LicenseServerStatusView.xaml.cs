/*
 * A Metro window whose whole appearance comes from XAML; this class only creates it.
 */
using MahApps.Metro.Controls;
using System.Windows;

namespace SpinFire.Common.Views {
    /// <summary>
    /// Interaction logic for LicenseServerStatusView.xaml
    /// </summary>
    public partial class LicenseServerStatusView : MetroWindow {
        public LicenseServerStatusView() {
            // Parses and attaches the XAML element tree.
            InitializeComponent();
        }
    }
}
