using System.Windows.Controls;

namespace SpinFire.Viewer.Views.PartPropertiesCharts
{
    /// <summary>
    /// The data of a PieChartViewModel as a table of its series.
    /// </summary>
    public partial class PieChartView : UserControl
    {
        public PieChartView()
        {
            InitializeComponent();
        }
    }
}
