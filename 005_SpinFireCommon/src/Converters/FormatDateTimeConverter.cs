/*
 * Shows a date/time value as a long date followed by a short time, in the application's current
 * language. Null, blank or unparseable input gives the "NotDefined" application resource. The
 * value is moved to local time unless the parameter turns that off. ConvertBack is not supported.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using SpinFire.Common.Utilities;

namespace SpinFire.Common.Converters
{
    public class FormatDateTimeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {  
            if ((value == null) ||
                string.IsNullOrWhiteSpace(value.ToString()) ||
                !DateTime.TryParse(value.ToString(), out DateTime dateTime))
            {
                // TryFindResource gives null when no such resource exists, so the binding then
                // receives null.
                return Application.Current.TryFindResource("NotDefined");
            }
            
            // Check whether we need to skip conversion to Local Time (e.g. when checking project created, modified)
            bool toLocalTime = true;
            if (parameter != null)
            {
                // A parameter that is present but does not parse as "True" turns the conversion
                // off, so "False" and "abc" both skip it. Only "True" keeps it.
                toLocalTime = bool.TryParse(parameter.ToString(), out bool parsedToLocalTime) && parsedToLocalTime;
            }

            if (toLocalTime)
            {
                // ToLocalTime treats a value of Unspecified kind as UTC. Text parsed without an
                // offset gets that kind.
                dateTime = dateTime.ToLocalTime();
            }            
            
            // The culture is built with user overrides off, so the formats follow the culture's
            // defaults and not the machine's settings.
            CultureInfo currCulture = new CultureInfo(ApplicationProperties.CurrentLanguage, false);
            var localDate = dateTime.ToString("D", currCulture); // longDate
            var localTime = dateTime.ToString("t", currCulture); // shortTime
            return localDate + " " + localTime;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
