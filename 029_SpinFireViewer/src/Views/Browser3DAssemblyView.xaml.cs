using System.Windows.Controls;

namespace SpinFire.Viewer.Views
{
    /// <summary>
    /// The assembly tree of Browser3DAssemblyViewModel (each item with its visibility box and name)
    /// under its search box; the view model finds the tree by its name, TreeView.
    /// </summary>
    public partial class Browser3DAssemblyView : UserControl
    {
        public Browser3DAssemblyView()
        {
            InitializeComponent();
        }
    }
}
