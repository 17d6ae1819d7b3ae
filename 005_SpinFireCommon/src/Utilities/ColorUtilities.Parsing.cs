using System;
using System.Windows.Media;

namespace SpinFire.Common.Utilities
{
    public partial class ColorUtilities
    {
        /// <summary>
        /// Reads a colour written as a colour name or in hexadecimal form ("Red", "#FF0000", "#80FF0000"); false, with
        /// a null colour, when the text is none of these.
        /// </summary>
        public static bool TryExtractColor(string colorText, out Color? color)
        {
            color = null;
            if (string.IsNullOrWhiteSpace(colorText))
            {
                return false;
            }

            try
            {
                color = ColorConverter.ConvertFromString(colorText.Trim()) as Color?;
            }
            catch (FormatException)
            {
            }

            return color.HasValue;
        }
    }
}
