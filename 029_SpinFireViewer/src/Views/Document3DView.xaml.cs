/*
 * Code-behind for a WPF user control that only loads its XAML-defined content when constructed.
 */
using System.Windows;
using System.Windows.Controls;
using SpinFire.Graphics;
using SpinFire.Viewer.ViewModels;

namespace SpinFire.Viewer.Views
{
    public partial class Document3DView : UserControl
    {
        public Document3DView()
        {
            this.InitializeComponent();
        }
    }
}
