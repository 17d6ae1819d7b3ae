using System.Windows.Controls;

namespace SpinFire.UI.Graphics.Views
{
    /// <summary>
    /// Interaction logic for CheckboxListOptionView.xaml
    /// </summary>
    public partial class CheckboxListOptionView : UserControl
    {
        public CheckboxListOptionView()
        {
            InitializeComponent();
        }
    }
}
