/*
 * Declares an empty public class with no members or behavior of its own.
 */
namespace SpinFire.Controls.ChartLegends
{
    public class BaseChartLegend
    {
    }
}
