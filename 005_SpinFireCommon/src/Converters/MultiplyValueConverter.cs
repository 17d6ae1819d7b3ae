/*
 * Scales the bound number by the converter parameter, and ConvertBack divides it back, so 2.5 with
 * parameter "4" gives 10.
 */
using System;
using System.Globalization;
using System.Windows.Data;
namespace SpinFire.Common.Converters
{
    public class MultiplyValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            //Converting the objects to double
            double val = System.Convert.ToDouble(value);
            double param = System.Convert.ToDouble(parameter);
            //Multiply the two values
            if (Math.Abs(param) > double.Epsilon)
            {
                return val * param;
            }

            return val;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            //Converting the objects to double
            double val = System.Convert.ToDouble(value);
            // The null and zero checks keep ConvertBack from dividing by zero; either case returns
            // the value as is.
            if (parameter != null)
            {
                double param = System.Convert.ToDouble(parameter);


                //Divide the two values
                if (Math.Abs(param) > double.Epsilon)
                {
                    return val / param;
                }

            }
            return val;
        }
    }
}
