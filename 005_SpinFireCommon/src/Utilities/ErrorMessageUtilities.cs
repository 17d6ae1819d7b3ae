/*
 * Shows a localized error box with optional details, queued on the UI thread without waiting, so
 * it can be called from any thread.
 */
using System.Windows;
using Caliburn.Micro;
using SpinFire.Common.Managers;

namespace SpinFire.Common.Utilities
{
    public static class ErrorMessageUtilities
    {
        public static void ShowErrorMessage(string message, string details = null)
        {
            var _ = Execute.OnUIThreadAsync(() => SpinFire.Controls.MessageBox.MessageBox.Show(message, Application.Current.TryFindResource("Error").ToString(), MessageBoxButton.OK, MessageBoxImage.Error, details, false));  
        }    
    }
}
