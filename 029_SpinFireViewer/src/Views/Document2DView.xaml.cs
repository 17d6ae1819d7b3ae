using System.Windows.Controls;

namespace SpinFire.Viewer.Views
{
    /// <summary>
    /// A 2D drawing tab of Document2DViewModel, laid out like the 3D one: shortcut tool bar, the
    /// docked tool bar and drawings/markups browser, and the drawing region with the measurement
    /// popup. DocumentViewModel finds DockingManager and ToolBarPanelAnchorable by name.
    /// </summary>
    public partial class Document2DView : UserControl
    {
        public Document2DView()
        {
            InitializeComponent();
        }
    }
}
