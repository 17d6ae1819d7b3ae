/*
 * Code-behind for a MahApps Metro window with no behaviour of its own. Its content comes from the
 * XAML, which the constructor loads through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using SpinFire.UI.Graphics;
using SpinFire.UI.Options.ViewModels;

namespace SpinFire.UI.Options.Views
{
    /// <summary>
    /// Interaction logic for AdvancedImporterOptionsDialogView.xaml
    /// </summary>
    public partial class AdvancedImporterOptionsDialogView : MahApps.Metro.Controls.MetroWindow
    {
        public AdvancedImporterOptionsDialogView()
        {
            this.InitializeComponent();
        }
    }
}
