using System.Windows.Controls;

namespace SpinFire.Viewer.Views.Markups
{
    /// <summary>A measurement's result with Copy, Export (tube lengths) and Close.</summary>
    public partial class MeasurementResultInformationPanelView : UserControl
    {
        public MeasurementResultInformationPanelView()
        {
            InitializeComponent();
        }
    }
}
