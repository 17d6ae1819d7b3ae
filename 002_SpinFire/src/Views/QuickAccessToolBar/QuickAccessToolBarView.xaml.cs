using System.Windows.Controls;

namespace SpinFire.Views.QuickAccessToolBar
{
    /// <summary>
    /// Interaction logic for QuickAccessToolBarView.xaml
    /// </summary>
    public partial class QuickAccessToolBarView : UserControl
    {
        public QuickAccessToolBarView()
        {
            // Builds the layout from the markup file; child elements exist only afterwards.
            InitializeComponent();
        }
    }
}
