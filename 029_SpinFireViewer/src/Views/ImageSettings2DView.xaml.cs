/*
 * Code-behind that only loads its view from XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace SpinFire.Viewer.Views
{
    public partial class ImageSettings2DView
    {
        public ImageSettings2DView()
        {
            this.InitializeComponent();
        }
    }
}
