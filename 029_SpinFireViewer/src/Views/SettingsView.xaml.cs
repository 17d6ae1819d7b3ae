/*
 * MahApps Metro window; its constructor only loads the layout declared in XAML.
 */
using MahApps.Metro.Controls;

namespace SpinFire.Viewer.Views
{
    public partial class SettingsView : MetroWindow
    {
        public SettingsView()
        {
            InitializeComponent();
        }
    }
}
