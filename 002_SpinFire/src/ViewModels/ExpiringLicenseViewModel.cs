/*
 * Holds the message, the button layout and the do-not-show-again choice for an expiring-license
 * dialog. DoNotShowAgain starts as the inverse of the ShowExpiringLicenseDialog setting, and none
 * of these properties raise change notifications.
 */
using Caliburn.Micro;
using SpinFire.Common.Properties;

namespace SpinFire.ViewModels
{
    internal class ExpiringLicenseViewModel : Screen
    {
        private readonly string _message;
        private bool _show;
        private bool _yesAndNoButton;
        public string Message => _message;
        public bool DoNotShowAgain 
        {
            get => _show;
            set => _show = value;
        }
        public bool YesAndNoButton
        {
            get => _yesAndNoButton; 
            set => _yesAndNoButton = value;
        }

        public ExpiringLicenseViewModel(string message, bool yesNoButton = false)
        {
            _message = message;
            DoNotShowAgain = !ApplicationSettings.Default.ShowExpiringLicenseDialog;
            YesAndNoButton = yesNoButton;
        }
    }
}
