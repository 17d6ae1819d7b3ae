using System.Windows.Controls;

namespace SpinFire.UI.Graphics.Views
{
    /// <summary>
    /// Interaction logic for ImporterPerformancePresetOptionView.xaml
    /// </summary>
    public partial class ImporterPerformancePresetOptionView : UserControl
    {
        public ImporterPerformancePresetOptionView()
        {
            InitializeComponent();
        }
    }
}
