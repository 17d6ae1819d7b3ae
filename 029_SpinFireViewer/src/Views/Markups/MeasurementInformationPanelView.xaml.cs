using System.Windows.Controls;

namespace SpinFire.Viewer.Views.Markups
{
    /// <summary>The running measurement or note tool: its message, options and hyperlink, the lock and Stop.</summary>
    public partial class MeasurementInformationPanelView : UserControl
    {
        public MeasurementInformationPanelView()
        {
            InitializeComponent();
        }
    }
}
