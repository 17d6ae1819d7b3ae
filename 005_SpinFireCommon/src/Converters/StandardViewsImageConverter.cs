/*
 * Chooses the icon for a standard view item: the name of its camera direction plus "ViewImage" is
 * the resource key, so Front looks up FrontViewImage, and ZDirection reuses the Front icon. Any
 * other value, or a missing or non-image resource, gives null.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using SpinFire.Common.ViewModels.StandardViews;
using SpinFire.IO.Utilities;
namespace SpinFire.Common.Converters
{
    public class StandardViewsImageConverter : IValueConverter
    {
        private const string app = "ViewImage";
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string? appName = null;
            if (value is StandardViewItemViewModel standardViewItemViewModel)
            {
                StandardViewsUtilities.CameraDirection direction = standardViewItemViewModel.CameraDirection.Value;
                appName = direction == StandardViewsUtilities.CameraDirection.ZDirection ? StandardViewsUtilities.CameraDirection.Front.ToString() : direction.ToString();
            }

            // No resource lookup happens when the value was not a standard view item.
            return appName is null ? null : Application.Current.TryFindResource(appName + app) as ImageSource;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
