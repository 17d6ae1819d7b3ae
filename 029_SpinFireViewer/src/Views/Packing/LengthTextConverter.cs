using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using UnitsNet;

namespace SpinFire.Viewer.Views.Packing
{
    /// <summary>
    /// Shows a UnitsNet length as its text ("12 mm") and reads typed text back into a length; text
    /// that is not a length leaves the value as it was.
    /// </summary>
    public class LengthTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is Length length ? length.ToString(culture) : string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Length.TryParse(value as string, culture, out Length length) ? length : DependencyProperty.UnsetValue;
        }
    }
}
