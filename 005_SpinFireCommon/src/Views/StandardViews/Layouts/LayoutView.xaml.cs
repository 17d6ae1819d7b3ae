/*
 * Code-behind for a user control whose constructor only loads its XAML markup.
 */
using System.Windows.Controls;

namespace SpinFire.Common.Views.StandardViews.Layouts
{
    public partial class LayoutView : UserControl
    {
        public LayoutView()
        {
            InitializeComponent();
        }
    }
}
