using System.Windows.Input;

namespace SpinFire.Controls.Utilities
{
    public static class KeyboardUtilities
    {
        /// <summary>
        /// The character a key types for menu access-key search: letters (lower case), digits from
        /// the main row or the number pad, and space; null for any other key.
        /// </summary>
        public static char? GetCharFromKey(Key key)
        {
            if (key >= Key.A && key <= Key.Z)
                return (char)('a' + (key - Key.A));
            if (key >= Key.D0 && key <= Key.D9)
                return (char)('0' + (key - Key.D0));
            if (key >= Key.NumPad0 && key <= Key.NumPad9)
                return (char)('0' + (key - Key.NumPad0));
            if (key == Key.Space)
                return ' ';
            return null;
        }
    }
}
