/*
 * A value type that groups a text font with a text color and a background color, and compares the
 * three fields as values so that instances can be tested for equality and hashed.
 */
using System;
using System.Windows.Media;
using SpinFire.Common.Models;
using SpinFire.Graphics.Extensions;

namespace SpinFire.Graphics.Utilities
{
    public struct TextFontAndColor : IEquatable<TextFontAndColor>
    {
        public FontModel Font;
        public Color Color;
        public Color BackgroundColor;

        public TextFontAndColor(FontModel font, Color color, Color backgroundColor)
        {
            Font = font;
            Color = color;
            BackgroundColor = backgroundColor;
        }

        public static bool operator ==(TextFontAndColor first, TextFontAndColor second)
        {
            return first.Equals(second);
        }

        public static bool operator !=(TextFontAndColor first, TextFontAndColor second)
        {
            return !(first == second);
        }

        public override bool Equals(object obj)
        {
            return obj is TextFontAndColor other && Equals(other);
        }

        public bool Equals(TextFontAndColor obj)
        {
            // object.Equals treats two null fonts as equal; the Color fields are boxed and
            // compared by value.
            return object.Equals(obj.Font, Font) && object.Equals(obj.Color, Color) && object.Equals(obj.BackgroundColor, BackgroundColor);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // The three field hashes are folded together by multiplying by 397 and XORing;
                // unchecked makes any overflow wrap instead of throwing.
                var result = 31;
                result = (result * 397) ^ Font.GetHashCodeSafe();
                result = (result * 397) ^ Color.GetHashCodeSafe();
                result = (result * 397) ^ BackgroundColor.GetHashCodeSafe();
                return result;
            }
        }
    }
}
