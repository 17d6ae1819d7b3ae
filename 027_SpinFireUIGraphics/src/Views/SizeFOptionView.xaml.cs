using System.Windows.Controls;

namespace SpinFire.UI.Graphics.Views
{
    /// <summary>
    /// Interaction logic for SizeFOptionView.xaml
    /// </summary>
    public partial class SizeFOptionView : UserControl
    {
        public SizeFOptionView()
        {
            InitializeComponent();
        }
    }
}
