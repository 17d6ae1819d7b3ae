using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Media;
using System.Xml.Linq;
using SpinFire.Common.ViewModels;

namespace SpinFire.Common.Utilities
{
    /// <summary>
    /// Colour helpers of the user interface: shades and harmonies of the accent colour for the
    /// theme's icon brushes, and the colour palettes (built-in ones plus the user's, kept per
    /// palette type in an XML file in the local application data folder).
    /// An instance wraps one colour and its hue, saturation and lightness.
    /// </summary>
    public partial class ColorUtilities
    {
        public enum ColorPaletteType
        {
            Viewer,
            Insight,
            Graphics,
            Environment,
            Colors_2D,
            Colors_3D,
            Predefined,
            TextColors,
            Discrete,
            Line,
            Complex,
            CADColors,
            Rgb
        }

        public enum HarmonyType
        {
            Complement
        }

        private const string PalettesElementName = "ColorPalettes";
        private const string PaletteElementName = "ColorPalette";
        private const string ColorElementName = "Color";
        private const string NameAttributeName = "Name";

        /// <summary>
        /// User palettes read from file, per type, until ResetOverwriteBlock drops them.
        /// </summary>
        private static readonly Dictionary<ColorPaletteType, List<ColorPaletteViewModel>> UserPalettes = new Dictionary<ColorPaletteType, List<ColorPaletteViewModel>>();

        public ColorUtilities(Color color)
        {
            Color = color;
            var r = color.R / 255.0;
            var g = color.G / 255.0;
            var b = color.B / 255.0;
            var max = Math.Max(r, Math.Max(g, b));
            var min = Math.Min(r, Math.Min(g, b));
            Lightness = (max + min) / 2;
            var delta = max - min;
            if (delta <= 0)
            {
                return;
            }

            Saturation = Lightness > 0.5 ? delta / (2 - max - min) : delta / (max + min);
            Hue = max == r ? (g - b) / delta + (g < b ? 6 : 0) : max == g ? (b - r) / delta + 2 : (r - g) / delta + 4;
            Hue *= 60;
        }

        public Color Color { get; }

        /// <summary>Hue in degrees (0 to 360).</summary>
        public double Hue { get; }

        /// <summary>Saturation (0 to 1).</summary>
        public double Saturation { get; }

        /// <summary>Lightness (0 to 1).</summary>
        public double Lightness { get; }

        private static Color FromHsl(double hue, double saturation, double lightness, byte alpha)
        {
            hue = ((hue % 360) + 360) % 360 / 360;
            double Channel(double t)
            {
                t = t < 0 ? t + 1 : t > 1 ? t - 1 : t;
                var q = lightness < 0.5 ? lightness * (1 + saturation) : lightness + saturation - lightness * saturation;
                var p = 2 * lightness - q;
                return t < 1.0 / 6 ? p + (q - p) * 6 * t : t < 0.5 ? q : t < 2.0 / 3 ? p + (q - p) * (2.0 / 3 - t) * 6 : p;
            }

            return Color.FromArgb(alpha, (byte)Math.Round(Channel(hue + 1.0 / 3) * 255), (byte)Math.Round(Channel(hue) * 255), (byte)Math.Round(Channel(hue - 1.0 / 3) * 255));
        }

        public static SolidColorBrush GetFrozenSolidColorBrush(Color color)
        {
            var brush = new SolidColorBrush(color);
            brush.Freeze();
            return brush;
        }

        /// <summary>
        /// The colour with its lightness raised by the amount (0 to 1), as a frozen brush.
        /// </summary>
        public static SolidColorBrush LightenUp(ColorUtilities color, double amount)
        {
            return GetFrozenSolidColorBrush(FromHsl(color.Hue, color.Saturation, Math.Min(1, color.Lightness + amount), color.Color.A));
        }

        /// <summary>
        /// The colour that harmonizes with the given one, as a frozen brush. On a dark theme it is
        /// kept light enough to show on a dark background.
        /// </summary>
        public static SolidColorBrush GetHarmonizedColor(ColorUtilities color, HarmonyType harmonyType, bool isDarkTheme)
        {
            var hue = harmonyType == HarmonyType.Complement ? color.Hue + 180 : color.Hue;
            var lightness = isDarkTheme ? Math.Max(color.Lightness, 0.6) : color.Lightness;
            return GetFrozenSolidColorBrush(FromHsl(hue, color.Saturation, lightness, color.Color.A));
        }

        /// <summary>
        /// Three shades of the colour scheme's colour, darkest first: the colour itself and two
        /// lighter ones. A scheme that names no known colour gives shades of steel blue.
        /// </summary>
        public static List<Color> GetPremadeMonochromaticColors(string colorScheme)
        {
            Color baseColor;
            try
            {
                baseColor = (Color)ColorConverter.ConvertFromString(colorScheme);
            }
            catch (Exception)
            {
                baseColor = Colors.SteelBlue;
            }

            var color = new ColorUtilities(baseColor);
            return new List<Color>
            {
                baseColor,
                LightenUp(color, 0.15).Color,
                LightenUp(color, 0.3).Color
            };
        }

        /// <summary>
        /// The built-in palettes.
        /// </summary>
        public static List<ColorPaletteViewModel> GetPremadeColorPalettes()
        {
            return new List<ColorPaletteViewModel>
            {
                new ColorPaletteViewModel(new[] { Colors.Red, Colors.Green, Colors.Blue, Colors.Yellow, Colors.Cyan, Colors.Magenta }, "Basic", true),
                new ColorPaletteViewModel(new[] { Colors.Black, Colors.DimGray, Colors.Gray, Colors.DarkGray, Colors.LightGray, Colors.White }, "Grayscale", true),
                new ColorPaletteViewModel(new[] { Colors.DarkRed, Colors.OrangeRed, Colors.Orange, Colors.Gold, Colors.YellowGreen, Colors.ForestGreen }, "Warm", true)
            };
        }

        private static string GetUserPalettesFilePath(ColorPaletteType type)
        {
            return Path.Combine(ApplicationProperties.LocalApplicationDataPath, GetPalettesFileName(type));
        }

        private static string GetPalettesFileName(ColorPaletteType type)
        {
            return PalettesElementName + type + ".xml";
        }

        /// <summary>
        /// The user's palettes of the type: from the user file, or the built-in ones while there
        /// is none.
        /// </summary>
        public static List<ColorPaletteViewModel> ImportColorPalettes(ColorPaletteType type)
        {
            if (!UserPalettes.TryGetValue(type, out var palettes))
            {
                var filePath = GetUserPalettesFilePath(type);
                palettes = File.Exists(filePath) ? ImportColorPalettes(filePath, type) : GetPremadeColorPalettes();
                UserPalettes[type] = palettes;
            }

            return palettes.ToList();
        }

        /// <summary>
        /// Reads the palettes of a palettes file; a file that cannot be read gives an empty list.
        /// </summary>
        public static List<ColorPaletteViewModel> ImportColorPalettes(string filePath, ColorPaletteType type)
        {
            try
            {
                var root = XDocument.Load(filePath).Root;
                if (root == null || root.Name != PalettesElementName)
                {
                    return new List<ColorPaletteViewModel>();
                }

                return root.Elements(PaletteElementName)
                           .Select(palette => new ColorPaletteViewModel(
                               palette.Elements(ColorElementName).Select(color => (Color)ColorConverter.ConvertFromString(color.Value)),
                               palette.Attribute(NameAttributeName)?.Value))
                           .ToList();
            }
            catch (Exception)
            {
                return new List<ColorPaletteViewModel>();
            }
        }

        /// <summary>
        /// Reads the palettes file of the type from the shared settings folder; null when the
        /// folder has none.
        /// </summary>
        public static List<ColorPaletteViewModel> FindImportColorPalettes(string directoryPath, ColorPaletteType type)
        {
            var filePath = string.IsNullOrEmpty(directoryPath) ? null : Path.Combine(directoryPath, GetPalettesFileName(type));
            return filePath != null && File.Exists(filePath) ? ImportColorPalettes(filePath, type) : null;
        }

        /// <summary>
        /// The built-in palettes followed by the user's palettes of another name.
        /// </summary>
        public static IEnumerable<ColorPaletteViewModel> GetAllColorPalettes(ColorPaletteType type)
        {
            var premade = GetPremadeColorPalettes();
            return premade.Concat(ImportColorPalettes(type).Where(palette => premade.All(p => p.PaletteName != palette.PaletteName)));
        }

        /// <summary>
        /// Writes the palettes to a palettes file.
        /// </summary>
        public static void ExportColorPalettes(string filePath, IEnumerable<ColorPaletteViewModel> palettes, ColorPaletteType type)
        {
            new XDocument(new XElement(PalettesElementName,
                palettes.Select(palette => new XElement(PaletteElementName,
                    new XAttribute(NameAttributeName, palette.PaletteName ?? string.Empty),
                    palette.Colors.Select(color => new XElement(ColorElementName, color.ToString()))))))
                .Save(filePath);
        }

        /// <summary>
        /// Stores the palettes as the user's palettes of the type.
        /// </summary>
        public static void ExportColorPalettes(IEnumerable<ColorPaletteViewModel> palettes, ColorPaletteType type)
        {
            var list = palettes.ToList();
            ExportColorPalettes(GetUserPalettesFilePath(type), list, type);
            UserPalettes[type] = list;
        }

        /// <summary>
        /// Drops the user palettes held for the type, so the next read takes them from file again.
        /// </summary>
        public static void ResetOverwriteBlock(ColorPaletteType type)
        {
            UserPalettes.Remove(type);
        }

        /// <summary>
        /// True when the palettes are not the built-in ones (same names and colours, in order).
        /// </summary>
        public static bool SettingsDifferFromDefaults(IEnumerable<ColorPaletteViewModel> palettes)
        {
            var premade = GetPremadeColorPalettes();
            var list = palettes.ToList();
            return list.Count != premade.Count
                   || list.Zip(premade, (a, b) => a.PaletteName == b.PaletteName && a.Colors.SequenceEqual(b.Colors)).Any(same => !same);
        }
    }
}
