using System.Windows.Controls;

namespace SpinFire.UI.Options.Views
{
    /// <summary>
    /// Interaction logic for ApplicationSettingsGroupItemView.xaml
    /// </summary>
    public partial class ApplicationSettingsGroupItemView : UserControl
    {
        public ApplicationSettingsGroupItemView()
        {
            InitializeComponent();
        }
    }
}
