using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace SpinFire.Viewer.Converters
{
    public class ResourceKeyToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value is a resource key; no key (null) shows nothing.
            return value == null ? null : Application.Current.TryFindResource(value)?.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
