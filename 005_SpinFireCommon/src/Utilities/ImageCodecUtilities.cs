using System.Drawing.Imaging;
using System.Linq;

namespace SpinFire.Common.Utilities
{
    /// <summary>Encoders for saving bitmaps in a chosen format and quality.</summary>
    public static class ImageCodecUtilities
    {
        /// <summary>The installed encoder of the format, or null when there is none.</summary>
        public static ImageCodecInfo GetEncoder(ImageFormat format)
        {
            return ImageCodecInfo.GetImageEncoders().FirstOrDefault(codec => codec.FormatID == format.Guid);
        }

        /// <summary>Encoder parameters holding only the quality (0 to 100).</summary>
        public static EncoderParameters GetEncoderParameters(long quality)
        {
            var parameters = new EncoderParameters(1);
            parameters.Param[0] = new EncoderParameter(Encoder.Quality, quality);
            return parameters;
        }
    }
}
