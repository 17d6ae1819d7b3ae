using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using SpinFire.IO.Data.Markups;

namespace SpinFire.IO.Data.Utilities
{
    /// <summary>
    /// Converts fonts to and from their text form, "Name, 12pt, FontWeight=Bold, FontStyle=Italic,
    /// FontStretch=Condensed, Strikethrough, Underline", where only what differs from normal follows
    /// the size.
    /// </summary>
    public static class FontUtilities
    {
        private const string FontWeightName = "FontWeight";
        private const string FontStyleName = "FontStyle";
        private const string FontStretchName = "FontStretch";
        private const string StrikethroughName = "Strikethrough";
        private const string UnderlineName = "Underline";

        public static string FontDataToString(FontData fontData)
        {
            return FontDataToString(fontData, FontWeightName, fontData.Weight.ToString(), FontStyleName, fontData.Style.ToString(),
                FontStretchName, fontData.Stretch.ToString(), StrikethroughName, UnderlineName);
        }

        /// <summary>
        /// The same text with the given (translated) names and values.
        /// </summary>
        public static string FontDataToString(FontData fontData, string fontWeightName, string fontWeight, string fontStyleName,
            string fontStyle, string fontStretchName, string fontStretch, string strikethroughName, string underlineName)
        {
            var parts = new List<string> { fontData.Name, fontData.Size.ToString(CultureInfo.InvariantCulture) + "pt" };
            if (fontData.Weight != FontWeights.Normal)
                parts.Add($"{fontWeightName}={fontWeight}");
            if (fontData.Style != FontStyles.Normal)
                parts.Add($"{fontStyleName}={fontStyle}");
            if (fontData.Stretch != FontStretches.Normal)
                parts.Add($"{fontStretchName}={fontStretch}");
            if (fontData.IsStrikethrough)
                parts.Add(strikethroughName);
            if (fontData.IsUnderline)
                parts.Add(underlineName);
            return string.Join(", ", parts);
        }

        /// <summary>
        /// Reads the text form written by FontDataToString.
        /// </summary>
        public static FontData CreateFontData(string fontString)
        {
            var fontData = NewFontData();
            var parts = fontString.Split(',');
            fontData.Name = parts[0].Trim();
            for (var i = 1; i < parts.Length; i++)
            {
                var part = parts[i].Trim();
                var nameValue = part.Split('=');
                var value = nameValue.Length > 1 ? nameValue[1].Trim() : null;
                switch (nameValue[0].Trim())
                {
                    case FontWeightName:
                        fontData.Weight = (FontWeight)new FontWeightConverter().ConvertFromInvariantString(value);
                        break;
                    case FontStyleName:
                        fontData.Style = (FontStyle)new FontStyleConverter().ConvertFromInvariantString(value);
                        break;
                    case FontStretchName:
                        fontData.Stretch = (FontStretch)new FontStretchConverter().ConvertFromInvariantString(value);
                        break;
                    case StrikethroughName:
                        fontData.IsStrikethrough = true;
                        break;
                    case UnderlineName:
                        fontData.IsUnderline = true;
                        break;
                    default:
                        if (i == 1)
                            fontData.Size = double.Parse(part.Replace("pt", string.Empty).Trim(), CultureInfo.InvariantCulture);
                        break;
                }
            }

            return fontData;
        }

        /// <summary>
        /// The font data of a GDI+ font; the size is kept in points.
        /// </summary>
        public static FontData CreateFont(System.Drawing.Font font)
        {
            var fontData = NewFontData();
            fontData.Name = font.Name;
            fontData.Size = font.SizeInPoints;
            fontData.Weight = font.Bold ? FontWeights.Bold : FontWeights.Normal;
            fontData.Style = font.Italic ? FontStyles.Italic : FontStyles.Normal;
            fontData.IsStrikethrough = font.Strikeout;
            fontData.IsUnderline = font.Underline;
            return fontData;
        }

        private static FontData NewFontData()
        {
            return new FontData { Weight = FontWeights.Normal, Style = FontStyles.Normal, Stretch = FontStretches.Normal };
        }
    }
}
