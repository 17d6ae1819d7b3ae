/*
 * Code-behind with no logic; its constructor only creates the view's elements from XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace SpinFire.Viewer.Views
{
    /// <summary>
    /// Interaction logic for ImageSettings3DView.xaml
    /// </summary>
    public partial class ImageSettings3DView
    {
        public ImageSettings3DView()
        {
            this.InitializeComponent();
        }
    }
}
