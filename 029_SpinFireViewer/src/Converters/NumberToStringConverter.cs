/*
 * Blanks out zero for display: a bound int of zero becomes an empty string, and any other value is
 * returned as the same object.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace SpinFire.Viewer.Converters
{
    public class NumberToStringConverter : IValueConverter
    {
        /// <summary>
        /// value must be a boxed int, because the cast unboxes it; null or another numeric type
        /// such as a double throws here.
        /// </summary>
        public object Convert(object value,
                          Type targetType,
                          object parameter,
                          CultureInfo culture)
        {
            // if value is '0', show '' instead of 0
            if ((int) value == 0)
            {
                return string.Empty;
            }

            return value;
        }

        public object ConvertBack(object value,
                                  Type targetType,
                                  object parameter,
                                  CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
