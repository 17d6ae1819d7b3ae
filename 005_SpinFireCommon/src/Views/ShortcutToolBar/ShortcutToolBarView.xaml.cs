/*
 * Code-behind for a Metro window whose constructor only loads its XAML markup.
 */
using MahApps.Metro.Controls;

namespace SpinFire.Common.Views.ShortcutToolBar
{
    public partial class ShortcutToolBarView : MetroWindow
    {
        public ShortcutToolBarView()
        {
            InitializeComponent();
        }
    }
}
