using System.Windows.Controls;

namespace SpinFire.Viewer.Views.PartPropertiesCharts
{
    /// <summary>
    /// The data of a StackedColumnChartViewModel as a table of its series.
    /// </summary>
    public partial class StackedColumnChartView : UserControl
    {
        public StackedColumnChartView()
        {
            InitializeComponent();
        }
    }
}
