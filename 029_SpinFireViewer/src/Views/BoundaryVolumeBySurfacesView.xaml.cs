using MahApps.Metro.Controls;

namespace SpinFire.Viewer.Views
{
    /// <summary>
    /// The surface set of BoundaryVolumeBySurfacesViewModel and its Measure and Cancel buttons.
    /// </summary>
    public partial class BoundaryVolumeBySurfacesView : MetroWindow
    {
        public BoundaryVolumeBySurfacesView()
        {
            InitializeComponent();
        }
    }
}
