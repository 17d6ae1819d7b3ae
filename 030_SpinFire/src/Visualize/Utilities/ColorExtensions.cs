/*
 * Converts colours between System.Drawing.Color, System.Windows.Media.Color and HPS RGB and RGBA
 * colours. Byte channels from 0 to 255 become floats from 0 to 1 by multiplying by 1/255. Float
 * channels go back by multiplying by 255 and casting to byte, which truncates instead of rounding.
 */
using System.Drawing;
using System.Runtime.CompilerServices;

namespace SpinFire.Visualize.Utilities
{
    internal static class ColorExtensions
    {

        /// <summary>
        /// Precomputed so each channel needs a single multiply. For example, 255 maps to 1.0 and 51
        /// maps to about 0.2.
        /// </summary>
        private const float byteToFloatScale = 1f / byte.MaxValue;

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static HPS.RGBAColor DrawingToRgba(this Color color)
        {
            return new HPS.RGBAColor(color.R * byteToFloatScale,
                            color.G * byteToFloatScale,
                            color.B * byteToFloatScale,
                            color.A * byteToFloatScale);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Color RgbaToDrawing(this HPS.RGBAColor color)
        {
            // Alpha comes first in FromArgb. Float channels are expected in the range 0 to 1. The
            // byte cast truncates, so a red of 0.5 gives 127 (127.5 cut down), not 128.
            return Color.FromArgb((byte)(color.alpha * byte.MaxValue),
                                  (byte)(color.red * byte.MaxValue),
                                  (byte)(color.green * byte.MaxValue),
                                  (byte)(color.blue * byte.MaxValue));
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static HPS.RGBColor DrawingToRgb(this Color color)
        {
            // Alpha is dropped, so only the red, green and blue channels reach the HPS colour.
            return new HPS.RGBColor(color.R * byteToFloatScale,
                            color.G * byteToFloatScale,
                            color.B * byteToFloatScale);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Color RgbToDrawing(this HPS.RGBColor color)
        {
            // The three-argument FromArgb overload sets alpha to 255, so the result is always
            // opaque.
            return Color.FromArgb((byte)(color.red * byte.MaxValue),
                                  (byte)(color.green * byte.MaxValue),
                                  (byte)(color.blue * byte.MaxValue));
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static HPS.RGBAColor MediaToRgba(this System.Windows.Media.Color color)
        {
            return new HPS.RGBAColor(color.R * byteToFloatScale,
                            color.G * byteToFloatScale,
                            color.B * byteToFloatScale,
                            color.A * byteToFloatScale);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static System.Windows.Media.Color RgbaToMedia(this HPS.RGBAColor color)
        {
            return System.Windows.Media.Color.FromArgb((byte)(color.alpha * byte.MaxValue),
                                                       (byte)(color.red * byte.MaxValue),
                                                       (byte)(color.green * byte.MaxValue),
                                                       (byte)(color.blue * byte.MaxValue));
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static HPS.RGBColor MediaToRgb(this System.Windows.Media.Color color)
        {
            return new HPS.RGBColor(color.R * byteToFloatScale,
                            color.G * byteToFloatScale,
                            color.B * byteToFloatScale);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static System.Windows.Media.Color RgbToMedia(this HPS.RGBColor color)
        {
            // Alpha is set to 255 explicitly, matching RgbToDrawing. The same truncation applies
            // to the channels, so 0.999 gives 254.
            return System.Windows.Media.Color.FromArgb(byte.MaxValue,
                                                       (byte)(color.red * byte.MaxValue),
                                                       (byte)(color.green * byte.MaxValue),
                                                       (byte)(color.blue * byte.MaxValue));
        }

    }
}
