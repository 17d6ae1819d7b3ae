using System.Windows.Controls;

namespace SpinFire.Viewer.Views
{
    /// <summary>
    /// The annotations tree of Browser3DAnnotationsViewModel (each item with its visibility box and
    /// name) under the show-all box and the search box, whose keys go to the view model's OnKeyDown
    /// (Return steps to the next result); the view model finds the tree by its name, TreeView.
    /// </summary>
    public partial class Browser3DAnnotationsView : UserControl
    {
        public Browser3DAnnotationsView()
        {
            InitializeComponent();
        }
    }
}
