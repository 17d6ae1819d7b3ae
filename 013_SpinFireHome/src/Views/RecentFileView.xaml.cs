/*
 * Code-behind for the RecentFileView control; it only loads its XAML content.
 */
using System.Windows.Controls;

namespace SpinFire.Home.Views
{
    public partial class RecentFileView : UserControl
    {
        public RecentFileView()
        {
            InitializeComponent();
        }
    }
}
