/*
 * Metro window code-behind, distinct from the same-named class in the Centro namespace; it only
 * loads XAML.
 */
using MahApps.Metro.Controls;
using SpinFire.Library.ViewModels;
using System.Windows;
using SpinFire.UI.Graphics;

namespace SpinFire.Library.Views
{
    public partial class ConnectionView : MetroWindow
    {
        public ConnectionView()
        {
            InitializeComponent();
        }
    }
}
