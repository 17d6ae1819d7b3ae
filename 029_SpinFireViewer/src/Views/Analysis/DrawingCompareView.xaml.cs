using MahApps.Metro.Controls;

namespace SpinFire.Viewer.Views.Analysis
{
    /// <summary>
    /// The drawing compare of DrawingCompareViewModel: the two drawings, the background and
    /// differences colours, the result markers and their size; Compare, Create drawing, Reset,
    /// Clear all and Close. Closing hands on to OnClosing, which undoes what the window set up.
    /// </summary>
    public partial class DrawingCompareView : MetroWindow
    {
        public DrawingCompareView()
        {
            InitializeComponent();
        }
    }
}
