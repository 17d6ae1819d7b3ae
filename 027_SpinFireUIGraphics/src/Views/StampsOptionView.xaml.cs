using System.Windows.Controls;

namespace SpinFire.UI.Graphics.Views
{
    /// <summary>
    /// Interaction logic for StampsOptionView.xaml
    /// </summary>
    public partial class StampsOptionView : UserControl
    {
        public StampsOptionView()
        {
            InitializeComponent();
        }
    }
}
