using MahApps.Metro.Controls;

namespace SpinFire.Viewer.Views.ExportPartsList
{
    /// <summary>The parts list window: the assembly tree, the parts list and its options, template, and Copy, Save, Preview and Print.</summary>
    public partial class ExportPartsView : MetroWindow
    {
        public ExportPartsView()
        {
            InitializeComponent();
        }
    }
}
