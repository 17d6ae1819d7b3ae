/*
 * Picks one of two configured objects, TrueState or FalseState, from a bound value. Convert reads
 * the value's text as a boolean, may invert it by a boolean parameter, and then returns the
 * matching object. ConvertBack hands the value back unchanged.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace SpinFire.Common.Converters
{
    public class BooleanToObjectConverter : IValueConverter
    {
        private object _falseState;
        private object _trueState;

        public object FalseState
        {
            get => _falseState;
            set => _falseState = value;
        }

        public object TrueState
        {
            get => _trueState;
            set => _trueState = value;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool boolValue;
            // Null, or any text that does not parse as "True" or "False" (case-insensitive), gives
            // FalseState, and the parameter is then ignored.
            if (!bool.TryParse(value?.ToString(), out boolValue))
            {
                return FalseState;
            }

            if (parameter != null &&
                bool.TryParse(parameter.ToString(), out bool inverse))
            {
                // A parameter of "True" flips the result, so value true with parameter "True"
                // returns FalseState. A parameter that does not parse leaves the value as is.
                boolValue = inverse ? !boolValue : boolValue;
            }

            return boolValue ? TrueState : FalseState;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => value;
    }
}
