using System.Windows.Controls;

namespace SpinFire.UI.Graphics.Views
{
    /// <summary>
    /// Interaction logic for BoolOptionView.xaml
    /// </summary>
    public partial class BoolOptionView : UserControl
    {
        public BoolOptionView()
        {
            InitializeComponent();
        }
    }
}
