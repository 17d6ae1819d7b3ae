/*
 * MahApps Metro window; constructing it only loads its XAML layout.
 */
using MahApps.Metro.Controls;

namespace SpinFire.Viewer.Views
{
    public partial class SectionView : MetroWindow
    {
        public SectionView()
        {
            InitializeComponent();
        }
    }
}
