using MahApps.Metro.Controls;

namespace SpinFire.Viewer.Views.Analysis
{
    /// <summary>
    /// The draft angle analysis of DraftAngleAnalysisViewModel: the parts or surfaces, pull
    /// direction and reference frame (a new one picked on a surface), the draft angle type and its
    /// deltas or limits, gradient colouring; Analyze, Reset, Create user view and Close.
    /// </summary>
    public partial class DraftAngleAnalysisView : MetroWindow
    {
        public DraftAngleAnalysisView()
        {
            InitializeComponent();
        }
    }
}
