/*
 * WPF user control whose constructor does nothing beyond loading the layout declared in its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using SpinFire.Graphics;
using SpinFire.Viewer.ViewModels;

namespace SpinFire.Viewer.Views
{
    public partial class CADFileView : UserControl
    {
        public CADFileView()
        {
            this.InitializeComponent();
        }
    }
}
