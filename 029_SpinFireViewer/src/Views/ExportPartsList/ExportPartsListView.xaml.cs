using System.Windows.Controls;

namespace SpinFire.Viewer.Views.ExportPartsList
{
    /// <summary>The parts list: one row per part with the columns ExportPartsListViewModel shows, hides and adds.</summary>
    public partial class ExportPartsListView : UserControl
    {
        public ExportPartsListView()
        {
            InitializeComponent();
        }
    }
}
