using MahApps.Metro.Controls;

namespace SpinFire.Viewer.Views.Analysis
{
    /// <summary>
    /// The wall thickness analysis of WallThicknessAnalysisViewModel: the parts or surfaces, the
    /// thickness range, refinement level and the range found, gradient colouring; Analyze, Reset,
    /// Create user view and Close.
    /// </summary>
    public partial class WallThicknessAnalysisView : MetroWindow
    {
        public WallThicknessAnalysisView()
        {
            InitializeComponent();
        }
    }
}
