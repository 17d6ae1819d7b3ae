/*
 * Rounds a boxed double to the nearest whole number with Math.Round's default to-even rule, so 2.5
 * becomes 2 and 3.5 becomes 4; ConvertBack yields null.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace SpinFire.Controls.TemplateItem
{
    public class RoundDoubleFormatConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Math.Round((double)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
