/*
 * Code-behind for a Metro window that only loads its XAML in the constructor. Everything shown in
 * the window is declared in that markup.
 */
using System.Windows;
using System.Windows.Controls;
using SpinFire.UI.Graphics;
using SpinFire.UI.Options.ViewModels;

namespace SpinFire.UI.Options.Views
{
    /// <summary>
    /// Interaction logic for ImporterOptionsView.xaml
    /// </summary>
    public partial class ImporterOptionsView : MahApps.Metro.Controls.MetroWindow
    {
        public ImporterOptionsView()
        {
            this.InitializeComponent();
        }
    }
}
