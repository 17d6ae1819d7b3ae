using System.Windows.Controls;

namespace SpinFire.Library.Views
{
    /// <summary>
    /// Interaction logic for ImporterView.xaml
    /// </summary>
    public partial class ImporterView : UserControl
    {
        public ImporterView()
        {
            InitializeComponent();
        }
    }
}
