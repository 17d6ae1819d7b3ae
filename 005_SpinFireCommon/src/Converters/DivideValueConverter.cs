/*
 * Divides the bound number by the converter parameter, and ConvertBack multiplies it back: a value
 * of 300 with parameter "3" gives 100.
 */
using System;
using System.Globalization;
using System.Windows.Data;
namespace SpinFire.Common.Converters
{
    public class DivideValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            //Converting the objects to double
            var val = System.Convert.ToDouble(value);
            var param = System.Convert.ToDouble(parameter);

            //Divide the two values
            if (Math.Abs(param) > double.Epsilon)
            {
                return val / param;
            }

            return val;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var val = System.Convert.ToDouble(value);
            if (parameter != null)
            {
                //Multiply the two values
                return val * System.Convert.ToDouble(parameter);
            }

            return val;
        }
    }
}
