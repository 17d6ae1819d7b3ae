using MahApps.Metro.Controls;

namespace SpinFire.Viewer.Views
{
    /// <summary>
    /// The two surface sets of MinimumDistanceViewModel and its Measure and Cancel buttons.
    /// </summary>
    public partial class MinimumDistanceView : MetroWindow
    {
        public MinimumDistanceView()
        {
            InitializeComponent();
        }
    }
}
