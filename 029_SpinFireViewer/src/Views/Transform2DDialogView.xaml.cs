/*
 * MahApps Metro window that only loads its XAML-defined content when constructed.
 */
using MahApps.Metro.Controls;

namespace SpinFire.Viewer.Views
{
    public partial class Transform2DDialogView : MetroWindow
    {
        public Transform2DDialogView()
        {
            this.InitializeComponent();
        }
    }
}
