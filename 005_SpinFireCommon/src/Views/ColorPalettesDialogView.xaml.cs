/*
 * A Metro window shell; its markup supplies all content and behavior.
 */
using MahApps.Metro.Controls;
using System.Windows;

namespace SpinFire.Common.Views {
    /// <summary>
    /// Interaction logic for ColorPalettesDialogView.xaml
    /// </summary>
    public partial class ColorPalettesDialogView : MetroWindow {
        public ColorPalettesDialogView() {
            // This must run before any named element is used.
            InitializeComponent();
        }
    }
}
