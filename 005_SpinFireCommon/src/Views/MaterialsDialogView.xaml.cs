/*
 * Code-behind for a Metro window; the constructor loads its XAML-defined content.
 */
using MahApps.Metro.Controls;

namespace SpinFire.Common.Views
{
    public partial class MaterialsDialogView : MetroWindow
    {
        public MaterialsDialogView()
        {
            InitializeComponent();
        }
    }
}
