/*
 * Gives the title source for an AvalonDock floating window of anchorables, taken from the first
 * bound value. When the window holds a single pane, the pane's selected content is returned;
 * otherwise the control's Owner is returned. Further bound values are ignored, and ConvertBack
 * throws.
 */
using System;
using System.Globalization;
using AvalonDock.Controls;
using AvalonDock.Layout;
using System.Windows.Data;

namespace SpinFire.Common.Converters
{
    public class LayoutAnchorableFloatingWindowControlTitleConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if ((values == null) ||
                (values.Length == 0) ||
                (!(values[0] is LayoutAnchorableFloatingWindowControl control)))
            {
                // Null is returned when nothing is bound or when the first value is some other
                // kind of object.
                return null;
            }

            if (control.Model is LayoutAnchorableFloatingWindow window && window.IsSinglePane)
            {
                return window.SinglePane.SelectedContent;
            }
            else
            {
                return control.Owner;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
