using System.Windows.Controls;

namespace SpinFire.UI.Graphics.Views
{
    /// <summary>
    /// Interaction logic for EnumRadioButtonsOptionView.xaml
    /// </summary>
    public partial class EnumRadioButtonsOptionView : UserControl
    {
        public EnumRadioButtonsOptionView()
        {
            InitializeComponent();
        }
    }
}
