/*
 * Chooses the icon shown for a print device from two bound values: whether it is a fax, and what
 * kind of device it is. Convert passes the device kind to either the fax lookup or the printer
 * lookup. Each lookup returns a specific application resource for default, default network and
 * network devices, and a generic image for any other kind. The results are resource objects looked
 * up by key, so a key missing from the application's resources comes back as null. ConvertBack is
 * not supported.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using SpinFire.Common.Utilities;
using SpinFire.Common.ViewModels;
using SpinFire.Graphics.Utilities;
using ImageUtilities = SpinFire.Common.Utilities.ImageUtilities;

namespace SpinFire.Viewer.Converters
{
    public class PrinterToIconConverter : IMultiValueConverter
    {
        private const int FaxIndex = 46;
        private const int FaxIndexSecond = 44;
        private const int FaxIndexThird = 48;
        private const int PrinterIcon = 45;
        private const int PrinterIcon2 = 106;
        private const int PrinterIcon3 = 107;
        private const int PrinterIcon4 = 108;
        private const int PrinterIcon5 = 225;

        private static ImageSource GetDeviceIcon(PrinterViewModel.DeviceType deviceType)
        {
            int iconIndex = deviceType switch
            {
                PrinterViewModel.DeviceType.Default => PrinterIcon2,
                PrinterViewModel.DeviceType.DefaultNetwork => PrinterIcon3,
                PrinterViewModel.DeviceType.Network => PrinterIcon4,
                _ => PrinterIcon5
            };
            return ImageUtilities.LoadBitmap(ShellIcon.ExtractIconByIndex("shell32.dll", iconIndex, true).ToBitmap());
        }
        private static object GetFaxIcon(PrinterViewModel.DeviceType deviceType)
        {
            // Returns the resource object as found, or null when the key is not defined.
            return deviceType switch
            {
                PrinterViewModel.DeviceType.Default => Application.Current.TryFindResource("DefaultFaxImage"),
                PrinterViewModel.DeviceType.DefaultNetwork => Application.Current.TryFindResource("NetworkDefaultFaxImage"),
                PrinterViewModel.DeviceType.Network => Application.Current.TryFindResource("NetworkFaxImage"),
                _ => Application.Current.TryFindResource("FaxImage"),
            };
        }
        private static object GetPrinterIcon(PrinterViewModel.DeviceType deviceType)
        {
            // Other device kinds use the PrintDocumentImage resource, matching the FaxImage
            // fallback for faxes.
            return deviceType switch
            {
                PrinterViewModel.DeviceType.Default => Application.Current.TryFindResource("DefaultPrinterImage"),
                PrinterViewModel.DeviceType.DefaultNetwork => Application.Current.TryFindResource("NetworkDefaultPrinterImage"),
                PrinterViewModel.DeviceType.Network => Application.Current.TryFindResource("NetworkPrinterImage"),
                _ => Application.Current.TryFindResource("PrintDocumentImage"),
            };
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Both values are unboxed directly, so they must be a bool and a DeviceType; null or
            // any other type throws before any lookup happens.
            bool isFax = (bool)values[0];
            PrinterViewModel.DeviceType deviceType = (PrinterViewModel.DeviceType)values[1];
            Enum.TryParse(Common.Properties.Settings.Default.Theme, true, out ApplicationProperties.Theme theme);
            // Example: a non-fax Network device resolves to NetworkPrinterImage, while a fax of an
            // unlisted kind resolves to FaxImage.
            return isFax ? GetFaxIcon(deviceType) : GetPrinterIcon(deviceType);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
