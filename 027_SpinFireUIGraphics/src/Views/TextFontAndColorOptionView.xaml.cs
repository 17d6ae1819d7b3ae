using System.Windows.Controls;

namespace SpinFire.UI.Graphics.Views
{
    /// <summary>
    /// Interaction logic for TextFontAndColorOptionView.xaml
    /// </summary>
    public partial class TextFontAndColorOptionView : UserControl
    {
        public TextFontAndColorOptionView()
        {
            InitializeComponent();
        }
    }
}
