/*
 * Code-behind for a Metro window; the constructor loads its XAML content.
 */
using MahApps.Metro.Controls;

namespace SpinFire.Common.Views
{
    public partial class StampsDialogView : MetroWindow
    {
        public StampsDialogView()
        {
            InitializeComponent();
        }
    }
}
