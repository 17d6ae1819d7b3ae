/*
 * Code-behind for a MahApps Metro window that only builds its content from XAML.
 */
using MahApps.Metro.Controls;
using System.Windows.Controls;

namespace SpinFire.Viewer.Views
{
    /// Interaction logic for ColorPickerView.xaml
    public partial class ColorPickerView : MetroWindow
    {
        public ColorPickerView()
        {
            this.InitializeComponent();
        }
    }
}
