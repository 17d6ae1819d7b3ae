/*
 * Picks a thumbnail for a saved view by looking up an application resource named after the view's
 * camera direction followed by "ViewImage".
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using SpinFire.Viewer.ViewModels;

namespace SpinFire.Viewer.Converters
{
    public class ImageSourceConverter : IValueConverter
    {
        private const string ViewImageKey = "ViewImage";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string camera_view = null;
            if (value is ViewItemViewModel view)
            {
                var cameraViewType = view.ViewItemModel.ViewData.CameraDirection;
                // A direction of None uses the Isometric image, so None and Isometric both resolve
                // to the key IsometricViewImage.
                camera_view = (cameraViewType == Graphics.Graphics3DView.CameraDirection.None) ? Graphics.Graphics3DView.CameraDirection.Isometric.ToString() : cameraViewType.ToString();
            }
            // Anything other than a ViewItemViewModel yields null, leaving the image empty.
            if (camera_view == null)
            {
                return null;
            }
            // Returns null when the resource is missing or is not an ImageSource.
            return Application.Current.TryFindResource(camera_view + ViewImageKey) as System.Windows.Media.ImageSource;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
