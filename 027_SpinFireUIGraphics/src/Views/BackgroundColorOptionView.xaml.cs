using System.Windows.Controls;

namespace SpinFire.UI.Graphics.Views
{
    /// <summary>
    /// Interaction logic for BackgroundColorOptionView.xaml
    /// </summary>
    public partial class BackgroundColorOptionView : UserControl
    {
        public BackgroundColorOptionView()
        {
            InitializeComponent();
        }
    }
}
