using System.Windows.Controls;

namespace SpinFire.Viewer.Views.PartPropertiesCharts
{
    /// <summary>
    /// The data of a BubbleChartViewModel as a table of its series.
    /// </summary>
    public partial class BubbleChartView : UserControl
    {
        public BubbleChartView()
        {
            InitializeComponent();
        }
    }
}
