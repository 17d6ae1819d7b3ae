using System.Windows.Controls;

namespace SpinFire.UI.Graphics.Views
{
    /// <summary>
    /// Interaction logic for GraphicsSettingsPresetOptionView.xaml
    /// </summary>
    public partial class GraphicsSettingsPresetOptionView : UserControl
    {
        public GraphicsSettingsPresetOptionView()
        {
            InitializeComponent();
        }
    }
}
