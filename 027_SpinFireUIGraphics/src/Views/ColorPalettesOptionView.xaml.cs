using System.Windows.Controls;

namespace SpinFire.UI.Graphics.Views
{
    /// <summary>
    /// Interaction logic for ColorPalettesOptionView.xaml
    /// </summary>
    public partial class ColorPalettesOptionView : UserControl
    {
        public ColorPalettesOptionView()
        {
            InitializeComponent();
        }
    }
}
