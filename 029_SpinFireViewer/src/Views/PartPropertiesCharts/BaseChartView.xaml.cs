using System.Windows.Controls;

namespace SpinFire.Viewer.Views.PartPropertiesCharts
{
    /// <summary>
    /// A chart's data as a plain table, in place of the drawn chart (the chart control stand-in
    /// draws nothing): each series of a BaseChartViewModel with its values. Each chart type's view
    /// holds one.
    /// </summary>
    public partial class BaseChartView : UserControl
    {
        public BaseChartView()
        {
            InitializeComponent();
        }
    }
}
