using System.Windows.Controls;

namespace SpinFire.Viewer.Views
{
    /// <summary>
    /// The 3D document's tool bar; its buttons bind by name to ToolBarPanel3DViewModel, which reads the
    /// panel's height.
    /// </summary>
    public partial class ToolBarPanel3DView : WrapPanel
    {
        public ToolBarPanel3DView()
        {
            InitializeComponent();
        }
    }
}
