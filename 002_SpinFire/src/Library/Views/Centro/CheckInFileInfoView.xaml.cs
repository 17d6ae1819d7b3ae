/*
 * Code-behind for a MahApps Metro window; it only loads its XAML-defined content.
 */
using System.Windows.Controls;
using MahApps.Metro.Controls;

namespace SpinFire.Library.Views.Centro
{
    public partial class CheckInFileInfoView : MetroWindow
    {
        public CheckInFileInfoView()
        {
            InitializeComponent();
        }
    }
}
