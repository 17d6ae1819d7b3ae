using MahApps.Metro.Controls;

namespace SpinFire.Viewer.Views.Analysis
{
    /// <summary>
    /// The colour bar of a curvature result (CurvatureAnalysisResultsViewModel): each band's colour
    /// with the value at its marker, the lower band hidden for Gaussian curvature; Close.
    /// </summary>
    public partial class CurvatureAnalysisResultsView : MetroWindow
    {
        public CurvatureAnalysisResultsView()
        {
            InitializeComponent();
        }
    }
}
