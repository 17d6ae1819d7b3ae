using System.Windows.Controls;

namespace SpinFire.UI.Graphics.Views
{
    /// <summary>
    /// Interaction logic for IntegerOptionView.xaml
    /// </summary>
    public partial class IntegerOptionView : UserControl
    {
        public IntegerOptionView()
        {
            InitializeComponent();
        }
    }
}
