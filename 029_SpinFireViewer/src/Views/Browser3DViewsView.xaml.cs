/*
 * Code-behind for a WPF user control whose constructor only loads the layout declared in its
 * matching XAML file.
 */
using System.Windows;
using System.Windows.Controls;
using SpinFire.Graphics;
using SpinFire.Viewer.ViewModels;

namespace SpinFire.Viewer.Views
{
    public partial class Browser3DViewsView : UserControl
    {
        public Browser3DViewsView()
        {
            this.InitializeComponent();
        }
    }
}
