using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace SpinFire.Library.Converters
{
    /// <summary>
    /// The text shown for a Centro favourite from its name and key: the name, or the key when the
    /// favourite has no name, shown through the language resource of that text when there is one.
    /// </summary>
    public class CentroFavoriteNameConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            string name = values != null && values.Length > 0 ? values[0] as string : null;
            string key = values != null && values.Length > 1 ? values[1] as string : null;
            string text = string.IsNullOrEmpty(name) ? key : name;
            return text == null ? null : Application.Current?.TryFindResource(text) as string ?? text;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
