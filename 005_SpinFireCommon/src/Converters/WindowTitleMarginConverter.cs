/*
 * Computes the space left for a window title from five doubles in binding order: width, corner
 * radius, caption width, drop shadow width and caption radius. The larger of the two side sums is
 * removed from both sides, and the result never goes below 0.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
namespace SpinFire.Common.Converters
{
    public class WindowTitleMarginConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Length < 5)
            {
                return 0d;
            }

            double width, cornerRadius, dropShadowWidth, captionWidth, captionRadius;

            // Any entry that is not a boxed double, such as an unset value, counts as 0.
            width = values[0] is double ? (double)values[0] : 0;
            cornerRadius = values[1] is double ? (double)values[1] : 0;
            captionWidth = values[2] is double ? (double)values[2] : 0;
            dropShadowWidth = values[3] is double ? (double)values[3] : 0;
            captionRadius = values[4] is double ? (double)values[4] : 0;

            double leftWidth = cornerRadius + captionWidth;
            double rightWidth = dropShadowWidth + captionRadius;
            // Width 800 with 10 + 120 = 130 against 8 + 6 = 14 gives 800 - 260 = 540.
            double margin = width - (2 * Math.Max(leftWidth, rightWidth));
            return Math.Max(0, margin);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
