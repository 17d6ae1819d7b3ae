using System.Windows.Controls;

namespace SpinFire.UI.Graphics.Views
{
    /// <summary>
    /// Interaction logic for SharedFolderPathOptionView.xaml
    /// </summary>
    public partial class SharedFolderPathOptionView : UserControl
    {
        public SharedFolderPathOptionView()
        {
            InitializeComponent();
        }
    }
}
