using System.Windows.Controls;

namespace SpinFire.UI.Graphics.Views
{
    /// <summary>
    /// Interaction logic for DoubleOptionView.xaml
    /// </summary>
    public partial class DoubleOptionView : UserControl
    {
        public DoubleOptionView()
        {
            InitializeComponent();
        }
    }
}
