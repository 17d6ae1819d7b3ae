using LiveChartsCore.SkiaSharpView.Painting;
using SkiaSharp;
using System.Windows.Media;

namespace SpinFire.Viewer.ViewModels.PartPropertiesCharts
{
    /// <summary>
    /// The chart colour conversions. They sit beside the charts because SpinFire.Common's
    /// ColorUtilities has no reference to the chart library.
    /// </summary>
    internal static class ColorUtilities
    {
        /// <summary>
        /// WPF and SkiaSharp colours differ in type, so the channels are copied one by one, keeping alpha.
        /// </summary>
        public static SolidColorPaint BrushToSolidColorPaint(SolidColorBrush brush)
        {
            return new SolidColorPaint(new SKColor(brush.Color.R, brush.Color.G, brush.Color.B, brush.Color.A));
        }
    }
}
