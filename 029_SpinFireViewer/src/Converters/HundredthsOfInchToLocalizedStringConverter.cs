/*
 * Formats a length given as an integer count of hundredths of an inch, in metric units when the
 * current region is metric and in inches otherwise; the MetricUnit property picks which metric
 * unit is shown.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using UnitsNet;
using UnitsNet.Units;

namespace SpinFire.Viewer.Converters
{
    public class HundredthsOfInchToLocalizedStringConverter : IValueConverter
    {
        private LengthUnit metricUnit;
        public LengthUnit MetricUnit { get => metricUnit; set => metricUnit = value; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a boxed int; any other type makes this cast throw.
            int unit = (int)value;
            // Uses the machine's current region, not the culture argument, to choose the unit
            // system.
            if (RegionInfo.CurrentRegion.IsMetric)
            {
                switch (MetricUnit)
                {
                    case LengthUnit.Centimeter:
                        // Example: 250 becomes 2.5 inches, shown as 6.35 plus the centimeter
                        // abbreviation; the 0.## format rounds to two decimals and drops trailing
                        // zeros.
                        return $"{Length.FromInches(unit / 100d).Centimeters:0.##} {Application.Current.TryFindResource("CentimetersAbbreviation")}";
                    case LengthUnit.Millimeter:
                        return $"{Length.FromInches(unit / 100d).Millimeters:0.##} {Application.Current.TryFindResource("MillimetersAbbreviation")}";
                    default:
                        // Any unit other than centimeters or millimeters falls back to meters, so
                        // 250 shows as 0.06.
                        return $"{Length.FromInches(unit / 100d).Meters:0.##} {Application.Current.TryFindResource("MetersAbbreviation")}";
                }
                
            }
            // Non-metric regions get inches followed by a double-quote sign, so 250 gives 2.5".
            return $"{unit / 100f}\"";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
