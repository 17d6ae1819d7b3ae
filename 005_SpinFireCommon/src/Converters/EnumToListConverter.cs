/*
 * Turns an enum Type into the list of its values for binding, leaving out any value whose name is
 * in ExcludeValues. Convert expects the bound value itself to be a Type, and ConvertBack is not
 * supported.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;

namespace SpinFire.Common.Converters
{
    public class EnumToListConverter : IValueConverter
    {
        private List<string> _excludeValues;
        public List<string> ExcludeValues { get => _excludeValues; set => _excludeValues = value; }

        public EnumToListConverter()
        {
            ExcludeValues = new List<string>();
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The cast throws if the bound value is not a Type, and Enum.GetValues throws if it is
            // not an enum type.
            Array possibleValues = Enum.GetValues((Type)value);           

            // If ExcludeValues is set to null, the raw Array of all values is returned instead of
            // a List<object>. The default empty list returns every value as a List.
            if (ExcludeValues != null)
            {
                List<object> finalValues = new List<object>();
                foreach (var possibleValue in possibleValues)
                {
                    // Values are matched by their ToString text, which is case-sensitive.
                    if (!ExcludeValues.Contains(possibleValue.ToString()))
                    {
                        finalValues.Add(possibleValue);
                    }
                }

                return finalValues;
            }
            else
            {
                return possibleValues;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
