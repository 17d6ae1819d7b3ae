using System.Windows;
using Caliburn.Micro;

namespace SpinFire.Common.Utilities
{
    /// <summary>
    /// Titles of screens and dialogs, taken from the language resources.
    /// </summary>
    public static partial class ScreenViewModelUtilities
    {
        /// <summary>
        /// Sets the display name to the text of the resource key, or to the key itself when the
        /// key has no text.
        /// </summary>
        public static void SetDisplayName(this IHaveDisplayName screen, string resourceKey)
        {
            screen.DisplayName = Application.Current?.TryFindResource(resourceKey)?.ToString() ?? resourceKey;
        }
    }
}
