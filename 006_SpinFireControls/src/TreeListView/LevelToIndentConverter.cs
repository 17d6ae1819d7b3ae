/*
 * Turns a tree depth into a left margin for WPF bindings, with each level indented by one toggle
 * width; converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace SpinFire.Controls.TreeListView
{
    public class LevelToIndentConverter : IValueConverter
    {
        const double TOGGLE_WIDTH = 13;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a boxed int or the cast throws; for example, level 2 gives a left
            // margin of 26 (2 × 13).
            return new Thickness(((int)value) * TOGGLE_WIDTH, 0, 0, 0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();    
        }
    }
}
