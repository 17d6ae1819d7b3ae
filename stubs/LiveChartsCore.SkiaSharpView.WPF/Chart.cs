// Stand-in for LiveChartsCore.SkiaSharpView.WPF (not served by any registry), written from the
// callers in this repository: they only hold the loaded chart control as a Chart and render it
// (a WPF visual with a render size) into a bitmap. The chart views that place concrete charts are
// not part of the repository, so no concrete chart control is needed.
using System.Windows.Controls;

namespace LiveChartsCore.SkiaSharpView.WPF
{
    /// <summary>The base of the WPF chart controls.</summary>
    public abstract class Chart : UserControl
    {
    }
}
