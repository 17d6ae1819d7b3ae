/*
 * Picks a height from four bound values: a candidate height at index 0, a visibility as int at 1,
 * a ListView at 2 and a fallback height at 3. The fallback is used unless a ListView is present,
 * the candidate is positive and the visibility is 0, the Visible member.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;
namespace SpinFire.Common.Converters
{
    public class ScrollViewerHeightConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            ListView? lv = null;
            if (values != null)
            {
                // Index 3 must be a boxed double even when the others are null, or the cast
                // throws.
                var result = (double)values[3];
                int visibility = 0;
                var heightDoc = 0.0;
                if (values[0] != null)
                {
                    heightDoc = (double)values[0];
                }
                if (values[1] != null)
                {
                    visibility = (int)values[1];
                }
                if (values[2] != null)
                {
                    lv = values[2] as ListView;
                }
                if (lv != null && heightDoc > 0 && visibility == 0)
                {
                    // A candidate of 300 gives 296; any negative result is then clamped to 0.
                    result = heightDoc - 4;
                }

                return result < 0 ? 0 : result;
            }

            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
