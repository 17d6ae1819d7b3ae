/*
 * Links a set of radio-style boolean controls to one enum property: Convert reports whether the
 * value is the enum member named by the parameter string, and ConvertBack turns a checked control
 * back into that member.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
namespace SpinFire.Common.Converters
{
    public class EnumBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (parameter is not string parameterString)
                return DependencyProperty.UnsetValue;

            // A value not defined in its enum yields UnsetValue before the parameter is parsed.
            if (!Enum.IsDefined(value.GetType(), value))
                return DependencyProperty.UnsetValue;

            object? parameterValue = Enum.Parse(value.GetType(), parameterString);
            return parameterValue.Equals(value);
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (parameter is not string parameterString || targetType == null)
                return DependencyProperty.UnsetValue;

            // An unchecked control returns Binding.DoNothing, so the source keeps the member that
            // another control set.
            if (!value.Equals(true))
                return Binding.DoNothing;

            return Enum.Parse(targetType, parameterString);
        }
    }
}
