using MahApps.Metro.Controls;

namespace SpinFire.Viewer.Views.Analysis
{
    /// <summary>
    /// The curvature analysis of CurvatureAnalysisViewModel: the parts or surfaces, the curvature
    /// type, the value range and the range found, gradient colouring; Analyze, Reset, Create user
    /// view and Close.
    /// </summary>
    public partial class CurvatureAnalysisView : MetroWindow
    {
        public CurvatureAnalysisView()
        {
            InitializeComponent();
        }
    }
}
