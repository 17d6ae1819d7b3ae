/*
 * Code-behind for a Metro window whose constructor only loads its XAML markup.
 */
using MahApps.Metro.Controls;

namespace SpinFire.Common.Views.StandardViews.Layouts
{
    public partial class LayoutsView : MetroWindow
    {
        public LayoutsView()
        {
            InitializeComponent();
        }
    }
}
