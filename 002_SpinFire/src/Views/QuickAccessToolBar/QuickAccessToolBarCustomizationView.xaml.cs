/*
 * Code-behind for the quick access toolbar customization window, a MahApps Metro window that only
 * loads its XAML.
 */
using System.Windows.Controls;
using MahApps.Metro.Controls;

namespace SpinFire.Views.QuickAccessToolBar
{
    public partial class QuickAccessToolBarCustomizationView : MetroWindow
    {
        public QuickAccessToolBarCustomizationView()
        {
            InitializeComponent();
        }
    }
}
