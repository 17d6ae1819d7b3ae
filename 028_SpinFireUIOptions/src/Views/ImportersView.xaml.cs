/*
 * Code-behind for a user control whose only logic is loading its XAML markup when it is
 * constructed.
 */
using System.Windows;
using System.Windows.Controls;
using SpinFire.UI.Graphics;
using SpinFire.UI.Options.ViewModels;

namespace SpinFire.UI.Options.Views
{
    /// <summary>
    /// Interaction logic for ImportersView.xaml
    /// </summary>
    public partial class ImportersView : UserControl
    {
        public ImportersView()
        {
            this.InitializeComponent();
        }
    }
}
