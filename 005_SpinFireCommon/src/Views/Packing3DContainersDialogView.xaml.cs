/*
 * A Metro window declared in XAML; the class adds no state, fields or handlers.
 */
using MahApps.Metro.Controls;
using System.Windows;

namespace SpinFire.Common.Views {
    /// <summary>
    /// Interaction logic for Packing3DContainersDialogView.xaml
    /// </summary>
    public partial class Packing3DContainersDialogView : MetroWindow {
        public Packing3DContainersDialogView() {
            // Loads the XAML content.
            InitializeComponent();
        }
    }
}
