/*
 * Supplies a default image for thumbnails by drawing an icon embedded in this assembly onto a
 * white bitmap. When the resource is absent, it returns a blank white 256×256 bitmap.
 */
using System.Drawing;
using System.Reflection;

namespace SpinFire.WindowsShellExtensions.Utilities
{
    internal static class IconBitmapProvider
    {
        /// <summary>
        /// Creates a bitmap from the SpinFire icon in the application's resources.
        /// </summary>
        public static Bitmap LoadIconBitmap()
        {
            // The resource name is built from the namespace and the folder path. A mismatch yields
            // null and the blank fallback.
            var resource = Assembly.GetAssembly(typeof(IconBitmapProvider)).GetManifestResourceStream($"{nameof(SpinFire)}.WindowsShellExtensions.Resources.Icons.SpinFire.ico");

            if (resource == null)
            {
                var newBitmap = new Bitmap(256, 256);

                using (var graphics = System.Drawing.Graphics.FromImage(newBitmap))
                {
                    graphics.Clear(Color.White);
                }

                return newBitmap;
            }
            else
            {
                // Requests the 128×128 image from the icon. The bitmap takes the size actually
                // chosen, and the white clear fills any transparent areas.
                var defaultIcon = new Icon(resource, 128, 128);

                var defaultBitmap = new Bitmap(defaultIcon.Width, defaultIcon.Height);

                using (var graphics = System.Drawing.Graphics.FromImage(defaultBitmap))
                {
                    graphics.Clear(Color.White);

                    graphics.DrawIcon(defaultIcon, new Rectangle(0, 0, defaultIcon.Width, defaultIcon.Height));
                }

                return defaultBitmap;
            }
        }
    }
}
