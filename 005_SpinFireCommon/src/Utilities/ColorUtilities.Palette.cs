using System.Linq;
using System.Windows.Media;
using SpinFire.Common.ViewModels;

namespace SpinFire.Common.Utilities
{
    public partial class ColorUtilities
    {
        /// <summary>
        /// The palette of the type that the setting names (built-in or the user's); a palette of no
        /// colours when none has that name.
        /// </summary>
        public static ColorPaletteViewModel GetSelectedColorPalette(string paletteName, ColorPaletteType type = ColorPaletteType.Colors_3D)
        {
            return GetAllColorPalettes(type).FirstOrDefault(palette => palette.PaletteName == paletteName)
                ?? new ColorPaletteViewModel(new Color[0], paletteName, true);
        }

        /// <summary>The colour as the renderer takes it (channels 0-1); the alpha is dropped.</summary>
        public static HPS.RGBColor ConvertToHOOPSColor(System.Drawing.Color color)
        {
            return new HPS.RGBColor(color.R / 255f, color.G / 255f, color.B / 255f);
        }
    }
}
