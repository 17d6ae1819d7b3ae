/*
 * Code-behind for a user control; the constructor loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace SpinFire.Common.Views.StandardViews.Layouts
{
    public partial class LayoutViewItemView : UserControl
    {
        public LayoutViewItemView()
        {
            InitializeComponent();
        }
    }
}
