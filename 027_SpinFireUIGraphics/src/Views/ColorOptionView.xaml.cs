using System.Windows.Controls;

namespace SpinFire.UI.Graphics.Views
{
    /// <summary>
    /// Interaction logic for ColorOptionView.xaml
    /// </summary>
    public partial class ColorOptionView : UserControl
    {
        public ColorOptionView()
        {
            InitializeComponent();
        }
    }
}
