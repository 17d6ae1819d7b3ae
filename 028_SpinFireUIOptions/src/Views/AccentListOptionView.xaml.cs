using System.Windows.Controls;

namespace SpinFire.UI.Options.Views
{
    /// <summary>
    /// Interaction logic for AccentListOptionView.xaml
    /// </summary>
    public partial class AccentListOptionView : UserControl
    {
        public AccentListOptionView()
        {
            InitializeComponent();
        }
    }
}
