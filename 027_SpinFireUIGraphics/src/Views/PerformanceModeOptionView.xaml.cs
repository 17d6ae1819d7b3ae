using System.Windows.Controls;

namespace SpinFire.UI.Graphics.Views
{
    /// <summary>
    /// Interaction logic for PerformanceModeOptionView.xaml
    /// </summary>
    public partial class PerformanceModeOptionView : UserControl
    {
        public PerformanceModeOptionView()
        {
            InitializeComponent();
        }
    }
}
