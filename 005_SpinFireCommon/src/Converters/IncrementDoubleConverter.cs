using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
namespace SpinFire.Common.Converters
{
    /// <summary>
    /// <see cref="IMultiValueConverter"/> which increments first double value by second (and  other if present) double values
    /// </summary>
    public class IncrementDoubleConverter : IMultiValueConverter
    {
        /// <summary>
        /// Adds every later value to the first: 100, 20, 5 gives 125. A null first value or any
        /// unset value yields 0, and any other later entry that is not a boxed double throws.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            double result = 0;
            if (values[0] != null && Array.IndexOf(values, DependencyProperty.UnsetValue) < 0)
            {
                result = (double)values[0];
                for (int i = 1; i < values.Length; i++)
                {
                    result += (double)values[i];
                }
            }
            return result;
        }
        /// <summary>
        /// Sends the same target value back to every bound source.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return Array.ConvertAll(targetTypes, t => value);
        }
    }
}
