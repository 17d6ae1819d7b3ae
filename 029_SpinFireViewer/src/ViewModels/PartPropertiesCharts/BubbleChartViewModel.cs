/*
 * Turns the scatter chart into a bubble chart by showing point weights. Point labels and axis
 * values use the display settings' value format. The Cartesian base constructor has already loaded
 * titles and labels, so the series are built from current data.
 */
using LiveChartsCore;
using LiveChartsCore.Kernel;
using LiveChartsCore.Measure;
using LiveChartsCore.SkiaSharpView;
using LiveChartsCore.SkiaSharpView.Painting;
using SkiaSharp;
using SpinFire.Viewer.Interfaces;

namespace SpinFire.Viewer.ViewModels.PartPropertiesCharts
{
    public class BubbleChartViewModel : ScatterChartViewModel
    {
        public BubbleChartViewModel(IChartDataProvider provider, IChartDisplaySettingsProvider displaySettings) 
            : base(provider, displaySettings)
        {
            // These delegates and the weight flag are set before SetupSeries runs, so the series
            // it builds can use them.
            this.PointLabel = this.FormatPointLabel;
            this.Formatter = this.FormatValue;
            this.ShowPointWeights = true;

            this.SetupSeries();

            this.HideBusyIndicator();
        }

        private string FormatPointLabel(ChartPoint point)
        {
            return point.Coordinate.PrimaryValue.ToString(this.DisplaySettings.ValueFormatString) ?? "";
        }

        private string FormatValue(double value)
        {
            return value.ToString(this.DisplaySettings.ValueFormatString);
        }
    }
}
