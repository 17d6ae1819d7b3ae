using System;

namespace SpinFire.Common.Utilities
{
    /// <summary>String helpers for the search boxes.</summary>
    public static class StringUtilities
    {
        /// <summary>True when the text holds the value under the comparison; a null text or value holds nothing.</summary>
        public static bool Contains(this string text, string value, StringComparison comparison)
        {
            return text != null && value != null && text.IndexOf(value, comparison) >= 0;
        }
    }
}
