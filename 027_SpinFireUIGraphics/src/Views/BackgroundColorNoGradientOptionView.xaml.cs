using System.Windows.Controls;

namespace SpinFire.UI.Graphics.Views
{
    /// <summary>
    /// Interaction logic for BackgroundColorNoGradientOptionView.xaml
    /// </summary>
    public partial class BackgroundColorNoGradientOptionView : UserControl
    {
        public BackgroundColorNoGradientOptionView()
        {
            InitializeComponent();
        }
    }
}
