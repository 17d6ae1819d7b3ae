using System.Windows.Controls;

namespace SpinFire.Viewer.Views.PartPropertiesCharts
{
    /// <summary>
    /// The data of a DoughnutChartViewModel as a table of its series.
    /// </summary>
    public partial class DoughnutChartView : UserControl
    {
        public DoughnutChartView()
        {
            InitializeComponent();
        }
    }
}
