/*
 * Supplies the colour picker that all line-style property view models share, through one static,
 * lazily built data context. It also keeps the markup group item that subclasses use to reach the
 * markups browser and redraw the canvas after an edit. Subclasses load the picker with a model's
 * colour when it opens and write the colour back when it closes.
 */
using Caliburn.Micro;
using SpinFire.Common.Properties;
using SpinFire.Common.Utilities;
using SpinFire.Controls.ColorPicker;
using SpinFire.UI.Graphics.ViewModels;
using System.Windows.Media;

namespace SpinFire.Viewer.ViewModels.Markups
{
    public class BaseLine2DPropertiesViewModel : PropertyChangedBase
    {
        private static ColorPickerDataContext colorPickerDataContext;
        protected readonly MarkupGroupItemViewModel _markupGroupItemViewModel;

        public static ColorPickerDataContext ColorPickerDataContext
        {
            get
            {
                // Built once on first read, starting at black. The line palette is taken from the
                // selected-palette setting at that moment, so later changes to the setting do not
                // reach the existing picker.
                if (colorPickerDataContext is null)
                {
                    colorPickerDataContext = new ColorPickerDataContext(Colors.Black, true);
                    ColorPalettesOptionViewModel.AddPaletteSection(colorPickerDataContext, Viewer2DSettings.Default.SelectedColorPalette, ColorUtilities.ColorPaletteType.Line);
                }

                return colorPickerDataContext;
            }
        }

        public BaseLine2DPropertiesViewModel(MarkupGroupItemViewModel markupGroupItemViewModel)
        {
            _markupGroupItemViewModel = markupGroupItemViewModel;
        }
    }
}
