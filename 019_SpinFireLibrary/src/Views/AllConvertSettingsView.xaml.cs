using System.Windows.Controls;

namespace SpinFire.Library.Views
{
    /// <summary>
    /// Interaction logic for AllConvertSettingsView.xaml
    /// </summary>
    public partial class AllConvertSettingsView : UserControl
    {
        public AllConvertSettingsView()
        {
            InitializeComponent();
        }
    }
}
