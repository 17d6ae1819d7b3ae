using System.Windows.Controls;

namespace SpinFire.UI.Graphics.Views
{
    /// <summary>
    /// Interaction logic for PMIAdvancedOptionView.xaml
    /// </summary>
    public partial class PMIAdvancedOptionView : UserControl
    {
        public PMIAdvancedOptionView()
        {
            InitializeComponent();
        }
    }
}
