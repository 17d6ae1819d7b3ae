using MahApps.Metro.Controls;

namespace SpinFire.Viewer.Views.Analysis
{
    /// <summary>
    /// The colour bar of a wall thickness result (WallThicknessAnalysisResultsViewModel): the
    /// average thickness once calculated and each band's colour with the thickness at its marker;
    /// Close.
    /// </summary>
    public partial class WallThicknessAnalysisResultsView : MetroWindow
    {
        public WallThicknessAnalysisResultsView()
        {
            InitializeComponent();
        }
    }
}
