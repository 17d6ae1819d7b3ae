using System.Windows.Controls;

namespace SpinFire.UI.Options.Views
{
    /// <summary>
    /// Interaction logic for LocalizedStringListOptionView.xaml
    /// </summary>
    public partial class LocalizedStringListOptionView : UserControl
    {
        public LocalizedStringListOptionView()
        {
            InitializeComponent();
        }
    }
}
