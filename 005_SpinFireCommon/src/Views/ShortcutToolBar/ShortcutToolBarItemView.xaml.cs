using System.Windows.Controls;

namespace SpinFire.Common.Views.ShortcutToolBar
{
    /// <summary>
    /// Interaction logic for ShortcutToolBarItemView.xaml
    /// </summary>
    public partial class ShortcutToolBarItemView : UserControl
    {
        public ShortcutToolBarItemView()
        {
            InitializeComponent();
        }
    }
}
