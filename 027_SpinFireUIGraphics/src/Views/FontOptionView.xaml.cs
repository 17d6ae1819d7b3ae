using System.Windows.Controls;

namespace SpinFire.UI.Graphics.Views
{
    /// <summary>
    /// Interaction logic for FontOptionView.xaml
    /// </summary>
    public partial class FontOptionView : UserControl
    {
        public FontOptionView()
        {
            InitializeComponent();
        }
    }
}
