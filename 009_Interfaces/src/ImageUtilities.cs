using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;


internal static class ImageUtilities
{
    #region Static Methods (3) 

    /// <summary>
    /// Re-encodes any image GDI+ can read as JPEG at quality 100; unreadable data throws from
    /// Image.FromStream. The input stream must stay open until saving finishes, because GDI+ reads
    /// stream-loaded images lazily.
    /// </summary>
    public static byte[] ConvertToJpeg(byte[] data)
    {
        byte[] compressedData;
        using (MemoryStream inputStream = new MemoryStream(data))
        using (MemoryStream outputStream = new MemoryStream())
        {
            Image inputImage = Image.FromStream(inputStream);
            inputImage.Save(outputStream, FindCodecInfo(ImageFormat.Jpeg), CreateQualityParameters(100));
            compressedData = outputStream.ToArray();
            inputImage.Dispose();
        }
        return compressedData;
    }
 
    #endregion Static Methods 

    #region Properties (4) 

    // bmp
    public static readonly byte[] BmpSignature = new byte[] { 0x42, 0x4D };
    // png
    public static readonly byte[] PngSignature = new byte[] { 137, 80, 78, 71, 0x0D, 0x0A, 0x1A, 0x0A };
    // jpeg
    public static readonly byte[] JpegSignature = new byte[] { 0xFF, 0xD8, 0xFF, 0xE0 };

    #endregion Properties 

    #region Static Methods (7) 

    /// <summary>
    /// GDI+ needs to know which encoder to use. This method retrieves the encoder info.
    /// </summary>
    /// <param name="format">The format the image is to be saved as.</param>
    /// <returns>The Encoder information.</returns>
    public static ImageCodecInfo FindCodecInfo(ImageFormat format)
    {
        // Returns null when no codec carries the format's Guid.
        return Array.Find(ImageCodecInfo.GetImageDecoders(), delegate(ImageCodecInfo match) { return match.FormatID == format.Guid; });
    }

    /// <summary>
    /// GDI+ needs an extra set of metadata called an encoder parameter. The encoder parameter contains information that tells GDI+ how to encode the image. This method builds a GDI+ encoder parameter that sets the quality of the image.
    /// </summary>
    /// <returns>The EncoderParameters.</returns>
    public static EncoderParameters CreateQualityParameters(long quality)
    {
        EncoderParameters encoderParameters = new EncoderParameters(1);
        encoderParameters.Param[0] = new EncoderParameter(Encoder.Quality, quality);
        return encoderParameters;
    }

    /// <summary>
    /// Convert an RGB source value to a grayscale value
    /// </summary>
    /// <param name="red">Red</param>
    /// <param name="green">Green</param>
    /// <param name="blue">Blue</param>
    /// <returns>Grayscale intensity</returns>
    public static byte ToGrayscaleByte(byte red, byte green, byte blue)
    {
        // The weights sum to 1.0, so the result stays within 0..255 and is truncated, e.g. (255,
        // 0, 0) gives 53.
        return (byte)((0.21f * red) + (0.72f * green) + (0.07f * blue));
    }

    /// <summary>
    /// Convert an RGB color transform to a grayscale transform
    /// </summary>
    /// <param name="red">Red color</param>
    /// <param name="green">Green color</param>
    /// <param name="blue">Blue color</param>
    public static void ConvertPixelToGrayscale(ref byte red, ref byte green, ref byte blue)
    {
        byte grayValue = ToGrayscaleByte(red, green, blue);
        red = green = blue = grayValue;
    }

    /// <summary>
    /// Return the color base on the alpha blending.
    /// </summary>
    /// <param name="fgcolor">Foreground color</param>
    /// <param name="bgcolor">Background color</param>
    /// <param name="alpha">The alpha value</param>
    /// <returns>The blended color</returns>
    public static System.Windows.Media.Color BlendColors(System.Windows.Media.Color fgcolor, System.Windows.Media.Color bgcolor, Byte alpha)
    {
        // The shortcuts skip the arithmetic at the two ends; the result is always opaque because
        // FromRgb sets alpha to 255.
        if (alpha == 0)
            return bgcolor;
        else if (alpha == 255)
            return fgcolor;

        // Integer division truncates: foreground R 200, background R 100 and alpha 128 give
        // (128*200 + 127*100)/255 = 150.
        int ialpha = 255 - alpha;
        return System.Windows.Media.Color.FromRgb(
            (byte)((alpha*fgcolor.R + ialpha*bgcolor.R)/255),
            (byte)((alpha*fgcolor.G + ialpha*bgcolor.G)/255),
            (byte)((alpha*fgcolor.B + ialpha*bgcolor.B)/255));
    }

    /// <summary>
    /// Only Indexed and Gray are read, as 3 and 4 bytes per pixel, row-major with no row padding;
    /// any other kind or an out-of-range pixel returns black.
    /// </summary>
    public static System.Drawing.Color ReadPixelColor(UInt32 nWidth, UInt32 nHeight, UInt32 nX, UInt32 nY, Byte[] pixels, ImageKind eFormat, Boolean convertToGrayscale)
    {
        if (eFormat != ImageKind.Indexed && eFormat != ImageKind.Gray)
            return System.Drawing.Color.Black;

        UInt32 numberOfBytesPerPixel = eFormat == ImageKind.Indexed ? 3u : 4u;
        // E.g. width 10 at 3 bytes per pixel: pixel (2, 1) starts at 1*10*3 + 2*3 = 36.
        UInt32 index = nY * nWidth * numberOfBytesPerPixel + nX * numberOfBytesPerPixel;
        if (numberOfBytesPerPixel == 3 && (index + 2) >= pixels.Length
            || numberOfBytesPerPixel == 4 && (index + 3) >= pixels.Length)
            return System.Drawing.Color.Black;
        Byte r = pixels[index + 0];
        Byte g = pixels[index + 1];
        Byte b = pixels[index + 2];
        // Three-byte pixels carry no alpha and are returned opaque.
        Int32 a = numberOfBytesPerPixel == 3 ? 255 : pixels[index + 3];
        if (convertToGrayscale)
            ConvertPixelToGrayscale(ref r, ref g, ref b);
        return System.Drawing.Color.FromArgb(a, r, g, b);
    }

    
    public static void ReadDimensions(Byte[] bitmapBytes, out UInt32 width, out UInt32 height)
    {
        // Width and height are Int32s at byte offsets 18 and 22, so the array needs at least 26
        // bytes or BitConverter throws; a negative value such as -100 becomes 4294967196.
        Int32 headerIndex = BmpSignature.Length + 16;
        width = (UInt32)BitConverter.ToInt32(bitmapBytes, headerIndex);
        headerIndex += 4;
        height = (UInt32)BitConverter.ToInt32(bitmapBytes, headerIndex);
    }

    /// <summary>
    /// Converts in place; formats outside the listed ones, such as indexed formats, are left
    /// untouched. Locking as 24bpp RGB or 32bpp ARGB means the loop only meets 3- or 4-byte pixels.
    /// </summary>
    public static void ConvertBitmapToGrayscale(Bitmap bitmap)
    {
        PixelFormat bitPixelFormat;

        var pixelFormat = bitmap.PixelFormat;
        switch (pixelFormat)
        {
            case PixelFormat.Format16bppRgb555:
            case PixelFormat.Format16bppRgb565:
            case PixelFormat.Format24bppRgb:
            case PixelFormat.Format32bppRgb:
            case PixelFormat.Format48bppRgb:
                bitPixelFormat = PixelFormat.Format24bppRgb;
                break;
            case PixelFormat.Format16bppArgb1555:
            case PixelFormat.Format32bppArgb:
            case PixelFormat.Format32bppPArgb:
            case PixelFormat.Format64bppArgb:
            case PixelFormat.Format64bppPArgb:
                bitPixelFormat = PixelFormat.Format32bppArgb;
                break;
            default:
                return;
        }

        var rect = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
        var data = bitmap.LockBits(rect, ImageLockMode.ReadWrite, bitPixelFormat);

        // Rows can carry padding, so each row starts at y * stride, not at y * width * bytes per
        // pixel.
        var absStride = Math.Abs(data.Stride);
        var numberOfBytes = absStride * data.Height;
        var byteBuffer = new Byte[numberOfBytes];
        var numberOfBytesPerPixel = (bitPixelFormat == PixelFormat.Format24bppRgb) ? 3 : 4;

        Marshal.Copy(data.Scan0, byteBuffer, 0, numberOfBytes);

        var width = bitmap.Width;
        var height = bitmap.Height;

        for (var y = 0; y < height; ++y)
        {
            var scanLineIndex = (y * absStride);
            for (var x = 0; x < width; ++x)
            {
                var index = scanLineIndex + x*numberOfBytesPerPixel;
                // Pixel bytes are in B, G, R order, so index + 2 is red and index is blue; the
                // alpha byte of 32-bit pixels is left as is.
                ConvertPixelToGrayscale(ref byteBuffer[index + 2], ref byteBuffer[index + 1], ref byteBuffer[index]);
            }
        }

        // Changes reach the bitmap only when copied back before UnlockBits.
        Marshal.Copy(byteBuffer, 0, data.Scan0, numberOfBytes);
        bitmap.UnlockBits(data);
    }

    #endregion Static Methods    
}
