using MahApps.Metro.Controls;

namespace SpinFire.Viewer.Views.Packing
{
    /// <summary>
    /// The packing results of PackingResultsViewModel: the container and the totals packed (weights
    /// only when packing weighs), the slider that steps through the packing, and the figures for
    /// one chosen part; Close. The slider's mouse down and up hand on to OnSliderPreviewMouseDown
    /// and OnSliderPreviewMouseUp, which redraw while it moves.
    /// </summary>
    public partial class PackingResultsView : MetroWindow
    {
        public PackingResultsView()
        {
            InitializeComponent();
        }
    }
}
