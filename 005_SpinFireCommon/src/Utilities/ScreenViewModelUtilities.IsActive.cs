using System;
using System.ComponentModel;
using Caliburn.Micro;

namespace SpinFire.Common.Utilities
{
    public static partial class ScreenViewModelUtilities
    {
        /// <summary>
        /// Hands each change of the screen's IsActive to the callback, so that a window opened
        /// without a dialog result can report when it opens and closes.
        /// </summary>
        public static void BindIsActiveProperty(Screen screen, Action<bool> onIsActiveChanged)
        {
            screen.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(Screen.IsActive))
                {
                    onIsActiveChanged(screen.IsActive);
                }
            };
        }
    }
}
