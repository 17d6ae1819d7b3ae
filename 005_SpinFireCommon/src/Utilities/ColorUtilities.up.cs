using System.Linq;
using SpinFire.Common.ViewModels;

namespace SpinFire.Common.Utilities
{
    public partial class ColorUtilities
    {
        /// <summary>
        /// The palette of the type that the settings name (a palette's name); the first palette
        /// of the type when none has that name.
        /// </summary>
        public static ColorPaletteViewModel GetSelectedColorPalette(string paletteName, ColorPaletteType type = ColorPaletteType.Colors_3D)
        {
            var palettes = ImportColorPalettes(type);
            return palettes.FirstOrDefault(palette => palette.PaletteName == paletteName) ?? palettes.FirstOrDefault();
        }
    }
}
