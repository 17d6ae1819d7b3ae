using MahApps.Metro.Controls;

namespace SpinFire.Viewer.Views.Analysis
{
    /// <summary>
    /// The colour bar of a draft angle result (DraftAngleAnalysisResultsViewModel): each band's
    /// colour with the angle at its marker; Close.
    /// </summary>
    public partial class DraftAngleAnalysisResultsView : MetroWindow
    {
        public DraftAngleAnalysisResultsView()
        {
            InitializeComponent();
        }
    }
}
