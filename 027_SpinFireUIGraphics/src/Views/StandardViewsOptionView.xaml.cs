using System.Windows.Controls;

namespace SpinFire.UI.Graphics.Views
{
    /// <summary>
    /// Interaction logic for StandardViewsOptionView.xaml
    /// </summary>
    public partial class StandardViewsOptionView : UserControl
    {
        public StandardViewsOptionView()
        {
            InitializeComponent();
        }
    }
}
