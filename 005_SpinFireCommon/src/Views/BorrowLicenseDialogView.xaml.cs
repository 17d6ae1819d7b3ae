/*
 * A MahApps Metro window whose content and bindings are declared entirely in XAML.
 */
using MahApps.Metro.Controls;
using System.Windows;

namespace SpinFire.Common.Views {
    /// <summary>
    /// Interaction logic for BorrowLicenseDialogView.xaml
    /// </summary>
    public partial class BorrowLicenseDialogView : MetroWindow {
        public BorrowLicenseDialogView() {
            // Builds the controls declared in the XAML.
            InitializeComponent();
        }
    }
}
