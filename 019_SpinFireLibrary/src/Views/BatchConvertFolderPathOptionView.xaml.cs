using System.Windows.Controls;

namespace SpinFire.Library.Views
{
    /// <summary>
    /// Interaction logic for BatchConvertFolderPathOptionView.xaml
    /// </summary>
    public partial class BatchConvertFolderPathOptionView : UserControl
    {
        public BatchConvertFolderPathOptionView()
        {
            InitializeComponent();
        }
    }
}
