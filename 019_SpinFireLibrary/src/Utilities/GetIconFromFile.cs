/*
 * Turns the shell icon of a file, folder or drive root into a WPF BitmapSource, 16 by 16 by
 * default. Returns null when the path does not exist or conversion fails.
 */
using SpinFire.Graphics.Utilities;
using System.Drawing;
using System.IO;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using ZetaLongPaths;

namespace SpinFire.Library.Utilities
{
    public static class GetIconFromFile
    {
        //const for image 16x16 px
        private const int _16x16ICON = 16;
        private const int _16x16IMAGE = 16;

        /// <summary>
        /// Gets a BitmapSource from a file
        /// </summary>
        public static BitmapSource GetIconDll(string fileName, int width = _16x16ICON,
            int height = _16x16IMAGE)
        {
            BitmapSource icon = null;            
            bool isDrive = false;

            // A drive counts only on an exact match with the drive's name, such as C:\ with its
            // backslash. Every drive is checked, even after a match.
            foreach (DriveInfo d in DriveInfo.GetDrives())
            {             
                if (fileName == d.Name)
                    isDrive = true;               
            }

            if (ZlpIOHelper.FileExists(fileName) ||
                ZlpIOHelper.DirectoryExists(fileName) || isDrive)
            {
                // Only the width is given to ShellIcon, and the icon is disposed once its bitmap
                // has been made.
                using (Icon fileIcon = ShellIcon.GetIcon(fileName, width))
                {
                    icon = GetBitmapSourceFromIcon(fileIcon, width, height);
                }
            }   
            return icon;
        }

        /// <summary>
        /// Converts an icon to a bitmapsource
        /// </summary>
        private static BitmapSource GetBitmapSourceFromIcon(Icon icon, int width, int height)
        {
            BitmapSource iconToBitmapSource = null;
            try
            {
                if (icon != null)
                {
                    // Int32Rect.Empty takes the whole icon, and the result is scaled to width by
                    // height. Any exception during conversion gives null, as does a null icon.
                    iconToBitmapSource = Imaging.CreateBitmapSourceFromHIcon(
                    icon.Handle,
                    System.Windows.Int32Rect.Empty,
                    BitmapSizeOptions.FromWidthAndHeight(width, height));
                }             
            }
            catch
            {
                iconToBitmapSource = null;
            }
            return iconToBitmapSource;
        }
    }
}
