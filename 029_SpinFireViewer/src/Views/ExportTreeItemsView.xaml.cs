using MahApps.Metro.Controls;

namespace SpinFire.Viewer.Views
{
    /// <summary>The export options of ExportTreeItemsViewModel's model with its Export and Cancel buttons.</summary>
    public partial class ExportTreeItemsView : MetroWindow
    {
        public ExportTreeItemsView()
        {
            InitializeComponent();
        }
    }
}
