/*
 * Metro window code-behind whose constructor builds its XAML-declared content; this part adds no
 * fields or handlers.
 */
using System.Windows;
using System.Windows.Controls;
using SpinFire.IO;
using MahApps.Metro.Controls;
using SpinFire.Library.ViewModels.Centro;

namespace SpinFire.Library.Views.Centro
{
    public partial class DropResourcesView : MetroWindow
    {
        public DropResourcesView()
        {
            InitializeComponent();
        }
    }
}
