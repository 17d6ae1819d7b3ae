/*
 * Metro window code-behind sharing its class name with SpinFire.Library.Views.ConnectionView; the
 * namespace keeps the two apart.
 */
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using SpinFire.Library.ViewModels.Centro;
using SpinFire.UI.Graphics;
using System.Windows;

namespace SpinFire.Library.Views.Centro
{
    public partial class ConnectionView : MetroWindow
    {
        public ConnectionView()
        {
            InitializeComponent();
        }
    }
}
