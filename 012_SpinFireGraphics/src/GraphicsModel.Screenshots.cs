using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Media.Imaging;
using SpinFire.Common.Utilities;
using SpinFire.Graphics.Utilities;

namespace SpinFire.Graphics
{
    public abstract partial class GraphicsModel
    {
        /// <summary>Converts a length in the shown unit to the model's unit, for callers working in float.</summary>
        public float ConvertLengthFromActiveToDefaultUnit(float value)
        {
            return (float)ConvertLengthFromActiveToDefaultUnit((double)value);
        }

        /// <summary>The selected view's picture at the given size (the canvas' size when empty), e.g. for a print template's CAD model.</summary>
        public BitmapImage GetScreenshot(Size size)
        {
            using (Bitmap bitmap = GetWindowImage(size.Width, size.Height, false))
            {
                BitmapImage bitmapImage = bitmap.ToBitmapImage();
                bitmapImage.Freeze();
                return bitmapImage;
            }
        }

        /// <summary>The document's picture (fitted, without the layout's widgets) at thumbnail size, as PNG data to save with it.</summary>
        public byte[] CreateThumbnail()
        {
            using (Bitmap bitmap = GetOffScreenWindowScreenshot(ThumbnailSize, ThumbnailSize, null))
            using (var stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }
    }
}
