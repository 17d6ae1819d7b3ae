using System.Windows.Controls;

namespace SpinFire.Library.Views
{
    /// <summary>
    /// Interaction logic for ConvertViewModelGroupView.xaml
    /// </summary>
    public partial class ConvertViewModelGroupView : UserControl
    {
        public ConvertViewModelGroupView()
        {
            InitializeComponent();
        }
    }
}
