using System.Windows.Controls;

namespace SpinFire.Viewer.Views.PartPropertiesCharts
{
    /// <summary>
    /// The data of a ScatterChartViewModel as a table of its series.
    /// </summary>
    public partial class ScatterChartView : UserControl
    {
        public ScatterChartView()
        {
            InitializeComponent();
        }
    }
}
