using MahApps.Metro.Controls;

namespace SpinFire.Viewer.Views.Analysis
{
    /// <summary>
    /// A model compare result (ModelCompareResultsViewModel): the slider that blends the two sets,
    /// hiding unchanged geometry and the compared assembly tree; Close.
    /// </summary>
    public partial class ModelCompareResultsView : MetroWindow
    {
        public ModelCompareResultsView()
        {
            InitializeComponent();
        }
    }
}
