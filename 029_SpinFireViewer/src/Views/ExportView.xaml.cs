/*
 * MahApps Metro window whose constructor only loads the content and layout declared in its XAML.
 */
using MahApps.Metro.Controls;
using SpinFire.Graphics;
using SpinFire.Viewer.ViewModels;

using System.Windows;
using System.Windows.Controls;


namespace SpinFire.Viewer.Views
{
    public partial class ExportView : MetroWindow
    {                
        public ExportView()
        {
            this.InitializeComponent();
        }
    }
}
