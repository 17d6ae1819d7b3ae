using System;
using System.Globalization;
using System.Windows.Data;

namespace SpinFire.UI.Graphics.Views
{
    /// <summary>
    /// Shows an integer option's value as text and gives back a boxed int (the integer option
    /// model unboxes its value as int); text that is no integer leaves the value as it is.
    /// </summary>
    public class Int32ValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return System.Convert.ToString(value, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return int.TryParse(value as string, NumberStyles.Integer, culture, out int result) ? result : Binding.DoNothing;
        }
    }
}
