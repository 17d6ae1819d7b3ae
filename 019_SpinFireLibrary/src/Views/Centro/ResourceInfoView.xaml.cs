/*
 * Metro window code-behind; the constructor's InitializeComponent call creates the controls
 * declared in XAML, and nothing else runs at construction.
 */
using MahApps.Metro.Controls;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls.Dialogs;
using SpinFire.Library.ViewModels.Centro;
using SpinFire.IO;

namespace SpinFire.Library.Views.Centro
{
    public partial class ResourceInfoView : MetroWindow
    {
        public ResourceInfoView()
        {
            InitializeComponent();
        }
    }
}
