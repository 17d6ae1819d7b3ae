using MahApps.Metro.Controls;

namespace SpinFire.Viewer.Views.ExportPartsList
{
    /// <summary>Chooses the parts list's columns.</summary>
    public partial class ExportPartsSelectPropertiesView : MetroWindow
    {
        public ExportPartsSelectPropertiesView()
        {
            InitializeComponent();
        }
    }
}
