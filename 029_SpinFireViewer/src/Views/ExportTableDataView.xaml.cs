using MahApps.Metro.Controls;

namespace SpinFire.Viewer.Views
{
    /// <summary>
    /// The print template choice of ExportTableDataViewModel with its Print preview, Export and Cancel buttons.
    /// </summary>
    public partial class ExportTableDataView : MetroWindow
    {
        public ExportTableDataView()
        {
            InitializeComponent();
        }
    }
}
