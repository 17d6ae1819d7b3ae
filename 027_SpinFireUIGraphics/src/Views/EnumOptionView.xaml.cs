using System.Windows.Controls;

namespace SpinFire.UI.Graphics.Views
{
    /// <summary>
    /// Interaction logic for EnumOptionView.xaml
    /// </summary>
    public partial class EnumOptionView : UserControl
    {
        public EnumOptionView()
        {
            InitializeComponent();
        }
    }
}
