using System.Windows.Controls;

namespace SpinFire.UI.Graphics.Views
{
    /// <summary>
    /// Interaction logic for TessellationAdvancedOptionView.xaml
    /// </summary>
    public partial class TessellationAdvancedOptionView : UserControl
    {
        public TessellationAdvancedOptionView()
        {
            InitializeComponent();
        }
    }
}
