using System.Windows.Controls;

namespace SpinFire.UI.Graphics.Views
{
    /// <summary>
    /// Interaction logic for FolderPathOptionView.xaml
    /// </summary>
    public partial class FolderPathOptionView : UserControl
    {
        public FolderPathOptionView()
        {
            InitializeComponent();
        }
    }
}
