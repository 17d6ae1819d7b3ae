using System.Windows.Controls;

namespace SpinFire.Viewer.Views.PartPropertiesCharts
{
    /// <summary>
    /// The data of a ColumnChartViewModel as a table of its series.
    /// </summary>
    public partial class ColumnChartView : UserControl
    {
        public ColumnChartView()
        {
            InitializeComponent();
        }
    }
}
