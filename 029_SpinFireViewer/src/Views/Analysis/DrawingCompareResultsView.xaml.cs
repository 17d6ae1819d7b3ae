using MahApps.Metro.Controls;

namespace SpinFire.Viewer.Views.Analysis
{
    /// <summary>
    /// A drawing compare result (DrawingCompareResultsViewModel): the share that differs, the
    /// result's transparency and the compared drawings; Close.
    /// </summary>
    public partial class DrawingCompareResultsView : MetroWindow
    {
        public DrawingCompareResultsView()
        {
            InitializeComponent();
        }
    }
}
