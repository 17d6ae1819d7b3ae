/*
 * Describes a font with value equality over name, size, weight, strikethrough, underline, stretch
 * and style. Equals and GetHashCode use the same seven properties, so equal fonts hash alike and
 * can serve as dictionary keys. ToString hands formatting to FontUtilities.
 */
using SpinFire.IO.Data.Utilities;
using System;
using System.Windows;

namespace SpinFire.IO.Data.Markups
{
    /// <summary>
    /// Encapsulates font data
    /// Represents "Font".
    /// </summary>
    public sealed class FontData : IEquatable<FontData>
    {
        public string Name { get; set; }
        public double Size { get; set; }

        public FontWeight Weight { get; set; }
        public bool IsStrikethrough { get; set; }
        public bool IsUnderline { get; set; }

        public FontStretch Stretch { get; set; }

        public FontStyle Style { get; set; }

        public bool Equals(FontData fontData)
        {
            // check whether the compared object is null
            if (fontData is null)
            {
                return false;
            }

            // Names are compared ordinally and case-sensitively, and two null names count as
            // equal.
            if (string.Equals(Name, fontData.Name, StringComparison.Ordinal))
            {
                // double.Equals treats NaN as equal to NaN, unlike ==, so fonts with NaN sizes
                // still compare equal.
                if (Size.Equals(fontData.Size))
                {
                    if (Weight.Equals(fontData.Weight) && IsStrikethrough == fontData.IsStrikethrough &&
                        IsUnderline == fontData.IsUnderline)
                    {
                        if (Stretch.Equals(fontData.Stretch))
                        {
                            return Style.Equals(fontData.Style);
                        }
                    }
                }
            }

            return false;
        }

        public override bool Equals(object obj)
        {
            return obj is FontData fontData && Equals(fontData);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Seed 31, then each property is folded in as hash*23 plus its own hash, with
                // unchecked letting overflow wrap. For example, a null Name gives 31*23+0 = 713
                // after the first step.
                int hashCode = 31;
                hashCode = (hashCode * 23) + (Name?.GetHashCode() ?? 0);
                hashCode = (hashCode * 23) + Size.GetHashCode();
                hashCode = (hashCode * 23) + Weight.GetHashCode();
                hashCode = (hashCode * 23) + IsStrikethrough.GetHashCode();
                hashCode = (hashCode * 23) + IsUnderline.GetHashCode();
                hashCode = (hashCode * 23) + Stretch.GetHashCode();
                hashCode = (hashCode * 23) + Style.GetHashCode();
                return hashCode;
            }
        }

        public override string ToString() => FontUtilities.FontDataToString(this);
    }
}
