using System.Windows.Controls;

namespace SpinFire.UI.Graphics.Views
{
    /// <summary>
    /// Interaction logic for StringOptionView.xaml
    /// </summary>
    public partial class StringOptionView : UserControl
    {
        public StringOptionView()
        {
            InitializeComponent();
        }
    }
}
