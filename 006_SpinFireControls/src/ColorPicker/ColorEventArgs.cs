/*
 * Event data that carries one Color, set once in the constructor and read through the Color
 * property.
 */
using System;
using System.Windows.Media;

namespace SpinFire.Controls.ColorPicker
{
    public class ColorEventArgs : EventArgs
    {
        private readonly Color _color;

        public Color Color
        {
            get { return _color; }
        }

        public ColorEventArgs(Color color)
        {
            _color = color;
        }
    }
}
