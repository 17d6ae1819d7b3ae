using System.Windows.Controls;

namespace SpinFire.Viewer.Views.Markups
{
    /// <summary>A measurement tool's surface selection box: picking on/off, the picked surfaces, Remove and Clear.</summary>
    public partial class SurfaceSelectionBoxView : UserControl
    {
        public SurfaceSelectionBoxView()
        {
            InitializeComponent();
        }
    }
}
