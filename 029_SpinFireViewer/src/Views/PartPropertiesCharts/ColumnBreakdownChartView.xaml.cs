using System.Windows.Controls;

namespace SpinFire.Viewer.Views.PartPropertiesCharts
{
    /// <summary>
    /// The data of a ColumnBreakdownChartViewModel as a table of its series.
    /// </summary>
    public partial class ColumnBreakdownChartView : UserControl
    {
        public ColumnBreakdownChartView()
        {
            InitializeComponent();
        }
    }
}
