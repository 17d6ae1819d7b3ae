/*
 * Wraps a FontData so font settings can be read and edited through WPF font types, and every
 * setter writes straight through to the wrapped data. Flags such as IsBold and IsItalic are
 * computed from the stored weight and style rather than stored themselves. DisplayString builds a
 * localized description from application resources, while ToString gives the FontData text without
 * the localized labels. Equality compares the font attributes, and IsFontAvailable checks a name
 * against the installed system font families.
 */
using SpinFire.IO.Data.Markups;
using SpinFire.IO.Data.Utilities;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace SpinFire.Common.Models
{
    public class FontModel
    {
        #region Properties

        /// <summary>
        /// The sizes offered run in whole steps from 3 to 6 and half steps from 6 to 14. Above that
        /// they rise by 1 up to 20, by 2 up to 40, by 4 up to 80 and by 8 up to 144.
        /// </summary>
        public static readonly double[] PredefinedFontSizes = new[] { 3, 4, 5, 6, 6.5, 7, 7.5, 8, 8.5, 9, 9.5, 10, 10.5, 11, 11.5, 12, 12.5, 13, 13.5, 14, 15, 16, 17, 18, 19, 20, 22, 24, 26, 28, 30, 32, 34, 36, 38, 40, 44, 48, 52, 56, 60, 64, 68, 72, 76, 80, 88, 96, 104, 112, 120, 128, 136, 144 };

        public FontData FontData { get; set; }

        public string Name
        {
            get { return FontData.Name; }
            set { FontData.Name = value; }
        }

        /// <summary>
        /// DemiBold is weight 600, so SemiBold, Bold, ExtraBold and any heavier weight count as
        /// bold.
        /// </summary>
        public bool IsBold { get { return FontWeight >= FontWeights.DemiBold; } }

        public FontWeight FontWeight
        {
            get { return FontData.Weight; }
            set { FontData.Weight = value; }
        }

        public FontStretch FontStretch
        {
            get { return FontData.Stretch; }
            set { FontData.Stretch = value; }
        }

        public bool IsStrikethrough
        {
            get { return FontData.IsStrikethrough; }
            set { FontData.IsStrikethrough = value; }
        }

        public bool IsItalic { get { return FontStyle == FontStyles.Italic || FontStyle == FontStyles.Oblique; } }

        public FontStyle FontStyle
        {
            get { return FontData.Style; }
            set { FontData.Style = value; }
        }

        public bool IsUnderline
        {
            get { return FontData.IsUnderline; }
            set { FontData.IsUnderline = value; }
        }

        public double Size
        {
            get { return FontData.Size; }
            set { FontData.Size = value; }
        }

        public string DisplayString
        {
            get
            {
                var fontWeightAlias = FontWeight.ToString();
                var fontStyleAlias = FontStyle.ToString();
                var FontStretchAlias = FontStretch.ToString();

                int number;
                // A weight, style or stretch whose ToString text parses as an integer has no name
                // to look up, so it is shown as that number. Named values are used as resource
                // keys to fetch their localized text.
                bool isFontWeightNumeric = int.TryParse(fontWeightAlias, out number);
                bool isFontStyleNumeric = int.TryParse(fontStyleAlias, out number);
                bool isFontStretchNumeric = int.TryParse(FontStretchAlias, out number);

                return FontUtilities.FontDataToString(FontData, Application.Current.TryFindResource("FontWeight").ToString(), isFontWeightNumeric ? fontWeightAlias : Application.Current.TryFindResource(fontWeightAlias).ToString(), Application.Current.TryFindResource("FontStyle").ToString(), isFontStyleNumeric ? fontStyleAlias : Application.Current.TryFindResource(fontStyleAlias).ToString(), Application.Current.TryFindResource("FontStretch").ToString(), isFontStretchNumeric ? FontStretchAlias : Application.Current.TryFindResource(FontStretchAlias).ToString(), Application.Current.TryFindResource("Strikethrough").ToString(), Application.Current.TryFindResource("Underline").ToString());
            }
        }

        #endregion

        #region Methods

        public override string ToString()
        {
            return FontUtilities.FontDataToString(FontData);
        }

        public override bool Equals(object compareObject)
        {
            var compareFontModel = compareObject as FontModel;
            if (compareFontModel == null)
            {
                return false;
            }
            // Size is compared with exact double equality, so 10.5 and 10.50000001 count as
            // different fonts.
            if (compareFontModel.Name == Name && compareFontModel.FontWeight == FontWeight && compareFontModel.FontStyle == FontStyle && compareFontModel.FontStretch == FontStretch && compareFontModel.IsStrikethrough == IsStrikethrough && compareFontModel.IsUnderline == IsUnderline && compareFontModel.Size == Size) { return true; }
            return false;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public const string ArialUnicodeMS = "Arial Unicode MS";

        public static bool IsFontAvailable(string fontName)
        {
            // Matches FontFamily.Source exactly, so the comparison is case-sensitive and the name
            // must equal the whole family name.
            return Fonts.SystemFontFamilies.FirstOrDefault<FontFamily>(font => font.Source.Equals(fontName)) != null;
        }

        #endregion

        public FontModel(FontData fontData)
        {
            FontData = fontData;
        }
    }
}
