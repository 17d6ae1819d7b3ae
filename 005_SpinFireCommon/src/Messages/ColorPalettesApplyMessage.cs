/*
 * Pairs a list of color palette view models with one ColorUtilities palette type, both read-only
 * once built. The list is held by reference as the sender passed it, so the sender and any
 * receiver share the same list object.
 */
using System.Collections.Generic;
using SpinFire.Common.Utilities;
using SpinFire.Common.ViewModels;

namespace SpinFire.Common.Messages
{
    public class ColorPalettesApplyMessage
    {
        #region Private

        private readonly ColorUtilities.ColorPaletteType type;
        private readonly List<ColorPaletteViewModel> colorPalettes;

        #endregion

        public ColorUtilities.ColorPaletteType ColorPalettesType => type;
        public List<ColorPaletteViewModel> ColorPalettes => colorPalettes;

        public ColorPalettesApplyMessage(List<ColorPaletteViewModel> colorPalettes, ColorUtilities.ColorPaletteType colorPalettesType)
        {
            this.colorPalettes = colorPalettes;
            this.type = colorPalettesType;
        }
    }
}
