/*
 * Opens a modal color picker. A BackgroundOptionColorPickerDataContext, or a subclass of it, gets
 * the BackgroundOptionColorPicker window, and any other context gets CustomColorPicker. The window
 * is given the context as its DataContext and is shown through DialogManager.
 */
using SpinFire.Controls.DialogManager;
using System.Windows;

namespace SpinFire.Controls.ColorPicker
{
    public static class ColorPicker
    {
        public static bool? ShowDialog(ColorPickerDataContext colorPickerDataContext)
        {
            Window colorPickerWindow;
            if (colorPickerDataContext is BackgroundOptionColorPickerDataContext)
            {
                colorPickerWindow = new BackgroundOptionColorPicker();
            }
            else
            {
                colorPickerWindow = new CustomColorPicker();
            }
            colorPickerWindow.DataContext = colorPickerDataContext;

            return DialogManager.DialogManager.ShowDialog(new WindowDialog(colorPickerWindow), false);
        }
    }
}
