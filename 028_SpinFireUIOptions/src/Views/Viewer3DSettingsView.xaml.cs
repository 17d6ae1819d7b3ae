/*
 * Code-behind for a settings user control. Its constructor only loads the XAML, which declares
 * everything the control shows.
 */
using System.Windows;
using System.Windows.Controls;
using SpinFire.Graphics;
using SpinFire.UI.Graphics;
using SpinFire.UI.Options.ViewModels;

namespace SpinFire.UI.Options.Views
{
    /// <summary>
    /// Interaction logic for Viewer3DSettingsView.xaml
    /// </summary>
    public partial class Viewer3DSettingsView : UserControl
    {
        public Viewer3DSettingsView()
        {
            this.InitializeComponent();
        }
    }
}
