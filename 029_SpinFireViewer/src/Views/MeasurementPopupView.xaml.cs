using System.Windows.Controls;

namespace SpinFire.Viewer.Views
{
    /// <summary>
    /// The measurement text of MeasurementPopupViewModel in a popup at the screen point the view
    /// model gives (next to the cursor), in the labels' colours.
    /// </summary>
    public partial class MeasurementPopupView : UserControl
    {
        public MeasurementPopupView()
        {
            InitializeComponent();
        }
    }
}
