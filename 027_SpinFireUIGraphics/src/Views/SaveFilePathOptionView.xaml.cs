using System.Windows.Controls;

namespace SpinFire.UI.Graphics.Views
{
    /// <summary>
    /// Interaction logic for SaveFilePathOptionView.xaml
    /// </summary>
    public partial class SaveFilePathOptionView : UserControl
    {
        public SaveFilePathOptionView()
        {
            InitializeComponent();
        }
    }
}
