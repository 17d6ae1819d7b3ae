/*
 * Code-behind for a GroupBox-based control; the constructor loads its XAML markup.
 */
using System.Windows.Controls;

namespace SpinFire.Common.Views.StandardViews
{
    public partial class StandardViewItemView : GroupBox
    {
        public StandardViewItemView()
        {
            InitializeComponent();
        }
    }
}
