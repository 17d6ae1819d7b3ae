/*
 * Code-behind for a MahApps Metro window; the constructor only loads its XAML layout.
 */
using MahApps.Metro.Controls;

namespace SpinFire.Home.Views
{
    public partial class RecentCentroFileOptionsView : MetroWindow
    {
        public RecentCentroFileOptionsView()
        {
            InitializeComponent();
        }
    }
}
