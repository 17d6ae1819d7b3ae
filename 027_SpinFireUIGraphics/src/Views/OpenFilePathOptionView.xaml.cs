using System.Windows.Controls;

namespace SpinFire.UI.Graphics.Views
{
    /// <summary>
    /// Interaction logic for OpenFilePathOptionView.xaml
    /// </summary>
    public partial class OpenFilePathOptionView : UserControl
    {
        public OpenFilePathOptionView()
        {
            InitializeComponent();
        }
    }
}
