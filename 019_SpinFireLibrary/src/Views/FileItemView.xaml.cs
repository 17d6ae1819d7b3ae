using System.Windows.Controls;

namespace SpinFire.Library.Views
{
    /// <summary>
    /// Interaction logic for FileItemView.xaml
    /// </summary>
    public partial class FileItemView : UserControl
    {
        public FileItemView()
        {
            InitializeComponent();
        }
    }
}
