/*
 * Picks an icon for a completion entry from its kind. The value's text is matched against five
 * kind names, and each name maps to an image resource in the application resources. Any other text
 * gives null, and ConvertBack throws.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace SpinFire.Common.Converters
{
    public class PythonNETCompletionTypeImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            // string.Format turns the value into text, so an enum member and a string with the
            // same name match alike. Matching is case-sensitive.
            switch (string.Format("{0}", value))
            {
                case "Class":
                    // The as-cast gives null both when the resource is missing and when it is not
                    // an ImageSource.
                    return Application.Current.TryFindResource("ClassImage") as ImageSource;
                case "Namespace":
                    return Application.Current.TryFindResource("NamespaceImage") as ImageSource;
                case "Field":
                    return Application.Current.TryFindResource("FieldImage") as ImageSource;
                case "Method":
                    return Application.Current.TryFindResource("MethodImage") as ImageSource;
                case "Property":
                    return Application.Current.TryFindResource("PropertyImage") as ImageSource;
                default:
                    return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
