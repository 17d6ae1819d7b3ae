using System.Windows.Controls;

namespace SpinFire.Viewer.Views.PartPropertiesCharts
{
    /// <summary>
    /// The data of a BarChartViewModel as a table of its series.
    /// </summary>
    public partial class BarChartView : UserControl
    {
        public BarChartView()
        {
            InitializeComponent();
        }
    }
}
