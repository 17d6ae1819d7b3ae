using System.Windows.Controls;

namespace SpinFire.Viewer.Views.PartPropertiesCharts
{
    /// <summary>
    /// The data of a HeatMapChartViewModel as a table of its series.
    /// </summary>
    public partial class HeatMapChartView : UserControl
    {
        public HeatMapChartView()
        {
            InitializeComponent();
        }
    }
}
