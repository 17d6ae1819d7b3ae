using MahApps.Metro.Controls;

namespace SpinFire.Viewer.Views.Markups
{
    /// <summary>Calibrates a drawing: pick two points or an edge, then set the distance on the drawing, its unit or the calibration factor.</summary>
    public partial class CalibrateDrawingView : MetroWindow
    {
        public CalibrateDrawingView()
        {
            InitializeComponent();
        }
    }
}
