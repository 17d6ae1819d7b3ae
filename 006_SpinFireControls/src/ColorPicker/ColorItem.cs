/*
 * Holds one swatch color, which can only be replaced through ChangeColor; no change notification
 * is raised.
 */
using System.Windows.Media;

namespace SpinFire.Controls.ColorPicker
{
    public class ColorItem
    {
        public Color Color { get; private set; }

        public void ChangeColor(Color newColor)
        {
            this.Color = newColor;
        }

        public ColorItem(Color color)
        {
            this.Color = color;
        }
    }
}
