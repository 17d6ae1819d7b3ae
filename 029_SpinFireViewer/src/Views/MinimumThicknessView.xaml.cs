using MahApps.Metro.Controls;

namespace SpinFire.Viewer.Views
{
    /// <summary>
    /// The surface set and tolerances of MinimumThicknessViewModel and its Measure and Cancel buttons.
    /// </summary>
    public partial class MinimumThicknessView : MetroWindow
    {
        public MinimumThicknessView()
        {
            InitializeComponent();
        }
    }
}
