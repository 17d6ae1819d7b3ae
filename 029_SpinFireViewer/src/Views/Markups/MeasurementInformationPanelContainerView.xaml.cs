using MahApps.Metro.Controls;

namespace SpinFire.Viewer.Views.Markups
{
    /// <summary>The small window over the graphics that holds the measurement panels; it follows the container's Left and Top.</summary>
    public partial class MeasurementInformationPanelContainerView : MetroWindow
    {
        public MeasurementInformationPanelContainerView()
        {
            InitializeComponent();
        }
    }
}
