/*
 * Maps a print margin setting to its preview image resource in one direction only. The value is
 * matched by its text, and each of the five margin kinds has its own resource key. Anything
 * unmatched produces null.
 */
using SpinFire.Common.Models;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace SpinFire.Viewer.Converters
{
    public class PrintMarginsToImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value's text is parsed, so both the enum value itself and its exact-case name
            // work; a null value, an unparsable string or a number with no matching case ends in
            // null.
            if(value!=null && Enum.TryParse(value.ToString(), out PrintMarginsModel.PrintMarginsType margin))
            {
                // Each margin type has its own resource key; a resource that is not defined also
                // yields null.
                switch(margin)
                {
                    case PrintMarginsModel.PrintMarginsType.Narrow:
                        return Application.Current.TryFindResource("NarrowMarginImage");
                    case PrintMarginsModel.PrintMarginsType.Moderate:
                        return Application.Current.TryFindResource("ModerateMarginImage");
                    case PrintMarginsModel.PrintMarginsType.Normal:
                        return Application.Current.TryFindResource("NormalMarginImage");
                    case PrintMarginsModel.PrintMarginsType.Wide:
                        return Application.Current.TryFindResource("WideMarginImage");
                    case PrintMarginsModel.PrintMarginsType.Custom:
                        return Application.Current.TryFindResource("CustomMarginImage");
                }
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
