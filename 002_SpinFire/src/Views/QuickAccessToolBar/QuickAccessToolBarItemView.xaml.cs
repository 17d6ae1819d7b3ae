using System.Windows.Controls;

namespace SpinFire.Views.QuickAccessToolBar
{
    /// <summary>
    /// Interaction logic for QuickAccessToolBarItemView.xaml
    /// </summary>
    public partial class QuickAccessToolBarItemView : UserControl
    {
        public QuickAccessToolBarItemView()
        {
            InitializeComponent();
        }
    }
}
