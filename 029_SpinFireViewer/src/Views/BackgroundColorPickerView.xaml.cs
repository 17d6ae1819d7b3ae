/*
 * Code-behind for a MahApps Metro window whose content comes entirely from its XAML.
 */
using MahApps.Metro.Controls;
using System.Windows.Controls;

namespace SpinFire.Viewer.Views
{
    /// <summary>
    /// Interaction logic for BackgroundColorPickerView.xaml
    /// </summary>
    public partial class BackgroundColorPickerView : MetroWindow
    {
        public BackgroundColorPickerView()
        {
            this.InitializeComponent();
        }
    }
}
