/*
 * Formats a byte count as text with unit labels read from application resources, dividing by the
 * largest power of 1024 that the count reaches and showing up to two decimals.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
namespace SpinFire.Common.Converters
{
    public class FileSizeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null) return Application.Current.TryFindResource("Unknown").ToString();
            // Text that does not parse leaves byteCount at 0.
            long.TryParse(value.ToString(), out var byteCount);
            // A parameter of "true" shows an empty string for a zero count.
            bool.TryParse(parameter as string, out var zeroNull);
            if (byteCount == 0 && zeroNull) return string.Empty;
            var kb = Application.Current.TryFindResource("GigaBytes").ToString();
            var mb = Application.Current.TryFindResource("MegaBytes").ToString();
            var Kb = Application.Current.TryFindResource("KiloBytes").ToString();
            var b = Application.Current.TryFindResource("Bytes").ToString();
            var size = new[] { kb, mb, Kb, b };
            // Labels run from the GigaBytes resource down to Bytes, so max starts at 1024^3 and
            // shrinks by 1024 per label: 1536 bytes fails the first two and shows 1.5 with the
            // KiloBytes label.
            var max = (long)Math.Pow(1024, size.Length - 1);
            foreach (var n in size)
            {
                if (byteCount >= max)
                {
                    return string.Format("{0:##.##} {1}", decimal.Divide(byteCount, max), n);
                }
                max /= 1024;
            }
            return string.Format("0 {0}", Application.Current.TryFindResource("Bytes"));
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
