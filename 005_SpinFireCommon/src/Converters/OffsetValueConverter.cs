/*
 * Adds the converter parameter to the bound width, and ConvertBack subtracts it again.
 */
using System;
using System.Globalization;
using System.Windows.Data;
namespace SpinFire.Common.Converters
{
    public class OffsetValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double width = System.Convert.ToDouble(value);
            // A null parameter leaves the width unchanged in both directions.
            if (parameter != null)
            {
                double scrollWidth = width + System.Convert.ToDouble(parameter);
                // A sum that is not positive falls back to the original width: width 10 with
                // parameter "-20" gives -10, so 10 is returned.
                return scrollWidth > 0 ? scrollWidth : width;
            }

            return width;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double width = System.Convert.ToDouble(value);
            if (parameter != null)
            {
                return width - System.Convert.ToDouble(parameter);
            }

            return width;
        }
    }
}
