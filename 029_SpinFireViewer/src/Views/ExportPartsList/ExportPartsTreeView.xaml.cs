using System.Windows.Controls;

namespace SpinFire.Viewer.Views.ExportPartsList
{
    /// <summary>The parts list window's assembly tree.</summary>
    public partial class ExportPartsTreeView : UserControl
    {
        public ExportPartsTreeView()
        {
            InitializeComponent();
        }
    }
}
