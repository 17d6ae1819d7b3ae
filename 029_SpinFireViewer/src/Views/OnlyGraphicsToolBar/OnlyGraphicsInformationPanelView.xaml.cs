using System.Windows.Controls;

namespace SpinFire.Viewer.Views.OnlyGraphicsToolBar
{
    /// <summary>The Only Graphics tool bar: its button leaves Only Graphics.</summary>
    public partial class OnlyGraphicsInformationPanelView : UserControl
    {
        public OnlyGraphicsInformationPanelView()
        {
            InitializeComponent();
        }
    }
}
