/*
 * Pie chart view model with a settable InnerRadius, which the constructor sets to 40 after the
 * base constructor runs.
 */
using SpinFire.Viewer.Interfaces;

namespace SpinFire.Viewer.ViewModels.PartPropertiesCharts
{
    public class DoughnutChartViewModel :
        PieChartViewModel
    {
        #region --> Properties <--

        public int InnerRadius { get; set; }

        #endregion

        #region --> Construction <--

        public DoughnutChartViewModel(IChartDataProvider provider, IChartDisplaySettingsProvider displaySettings)
            : base(provider, displaySettings)
        {
            InnerRadius = 40;
        }

        #endregion
    }
}
