/*
 * Code-behind for a MahApps Metro window; the constructor only loads the XAML that defines its
 * content.
 */
using System.Windows;
using MahApps.Metro.Controls;

namespace SpinFire.Controls.ColorPicker
{
    /// <summary>
    /// Interaction logic for BackgroundOptionColorPicker.xaml
    /// </summary>
    public partial class BackgroundOptionColorPicker : MetroWindow
    {
        public BackgroundOptionColorPicker()
        {
            this.InitializeComponent();
        }
    }
}
