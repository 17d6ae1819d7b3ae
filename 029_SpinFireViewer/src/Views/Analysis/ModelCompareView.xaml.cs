using MahApps.Metro.Controls;

namespace SpinFire.Viewer.Views.Analysis
{
    /// <summary>
    /// The model compare of ModelCompareViewModel: the two part sets, the compare type and
    /// modelling tolerance, the added, removed and unchanged colours; Compare, Create user view,
    /// Clear all and Close. Closing hands on to OnClosing, which puts the view back.
    /// </summary>
    public partial class ModelCompareView : MetroWindow
    {
        public ModelCompareView()
        {
            InitializeComponent();
        }
    }
}
