/*
 * Drives a Centro login dialog: it loads saved settings at construction, copies them into the view
 * when the view loads, validates the entered values, and on Login authenticates through a new
 * CentroManager before saving the settings and publishing the credentials. The password is read
 * straight from the view's PasswordBox rather than from a bound property, so NoValidationErrors
 * and Login depend on the view having loaded. The CentroManager sits in a static field shared by
 * every instance, and replacing it releases the previous manager's HTTP client. Saved passwords
 * are kept encrypted and are decrypted into the box on load.
 */
using Caliburn.Micro;
using SpinFire.IO.Centro.Models.Configuration;
using SpinFire.IO.Centro.Net.Http;
using SpinFire.IO.Utilities;
using System;
using System.Security;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using ZetaLongPaths;
using MessageBox = SpinFire.Controls.MessageBox.MessageBox;
using SpinFire.Common.Messages;
using SpinFire.Common.Managers;
using SpinFire.Common.Utilities;
using SpinFire.Common.Views;
using SpinFire.Core.Diagnostics;
using SpinFire.Centro.Managers;

namespace SpinFire.Common.ViewModels
{
    public class LoginSettingsDialogViewModel : ValidatingScreen<LoginSettingsDialogViewModel>, IDisposable
    {
        #region Fields

        private readonly IEventAggregator m_EventAggregator;
        private readonly IEventAggregator m_InternalEventAggregator;

        private readonly ConfigSettingsModel m_LoginSettings;

        private CancellationTokenSource m_CancellationTokenSource;

        /// <summary>
        /// Static, so the manager created by the latest login attempt of any dialog stays in this
        /// field until it is replaced or an instance is disposed.
        /// </summary>
        private static CentroManager m_CentroManager;

        private static CentroManager _centroManager
        {
            get
            {
                return m_CentroManager;
            }
            set
            {
                m_CentroManager?.ReleaseHttpClient();
                m_CentroManager = value;
            }
        }

        private bool m_Disposed;

        private PasswordBox m_PasswordBox;

        private string m_ServerAddress;
        private string m_UserName;

        private bool m_KeepLoggedIn;
        /// <summary>
        /// Holds the last persisted KeepLoggedIn value, which OnDeactivate compares against so the
        /// configuration is rewritten only when the checkbox actually changed.
        /// </summary>
        private bool m_InitialKeepLoggedIn;
        #endregion

        #region Properties

        public BusyIndicatorViewModel InternalBusyIndicatorViewModel { get; }

        public string ServerAddress
        {
            get { return m_ServerAddress; }
            set
            {
                m_ServerAddress = value;
                NotifyOfPropertyChange(() => ServerAddress);
                NotifyOfPropertyChange(() => NoValidationErrors);
            }
        }

        public string UserName
        {
            get { return m_UserName; }
            set
            {
                m_UserName = value;
                NotifyOfPropertyChange(() => UserName);
                NotifyOfPropertyChange(() => NoValidationErrors);
            }
        }

        public bool KeepLoggedIn
        {
            get { return m_KeepLoggedIn; }
            set
            {
                m_KeepLoggedIn = value;
                NotifyOfPropertyChange(() => KeepLoggedIn);
            }
        }

        public SecureString Password => m_PasswordBox?.SecurePassword;

        /// <summary>
        /// Requires no validation errors, a non-blank user name, a non-empty password and a server
        /// address that ValidateAndCorrectUrlString accepts; the corrected URL is discarded. The
        /// result is false until the view has loaded, because m_PasswordBox is still null before
        /// then.
        /// </summary>
        public bool NoValidationErrors => !HasErrorsByGroup() && !string.IsNullOrWhiteSpace(UserName) && m_PasswordBox?.SecurePassword != null && m_PasswordBox.SecurePassword.Length > 0 &&
                                           ValidationUtilities.ValidateAndCorrectUrlString(m_ServerAddress, out _) == ValidationUtilities.ValidateUrlStringResult.Success;

        public bool IsVisualize { get; set; }
        #endregion

        #region Constructor

        public LoginSettingsDialogViewModel(IEventAggregator events, bool isConnected)
        {
            m_EventAggregator = events;
            m_InternalEventAggregator = new EventAggregator();
            m_CancellationTokenSource = new CancellationTokenSource();
            InternalBusyIndicatorViewModel = new BusyIndicatorViewModel(m_InternalEventAggregator, true);

            // If loading fails, the user is offered a reset that deletes the file and writes empty
            // settings; either way the dialog continues with a new empty settings object, and the
            // early return skips clearing the password.
            if (!CentroConfigurationUtilities.LoadSettings(out m_LoginSettings, out var errorMessage))
            {
                if (MessageBox.Show((errorMessage ?? Application.Current.TryFindResource("WrongFileFormatOrMissingData").ToString()) + Environment.NewLine + Application.Current.TryFindResource("ResetLoginSettings"),
                                Application.Current.TryFindResource("Error").ToString(), MessageBoxButton.YesNo, MessageBoxImage.Error) == MessageBoxResult.Yes)
                {
                    ResetLoginSettings();
                }

                m_LoginSettings = new ConfigSettingsModel();
                return;
            }

            // When not connected, the saved encrypted password is replaced with an empty string
            // before OnViewLoaded decrypts it into the box.
            if (!isConnected)
                m_LoginSettings.Password = string.Empty;
        }

        ~LoginSettingsDialogViewModel()
        {
            Dispose(false);
        }
        #endregion

        #region Methods

        /// <summary>
        /// A failure to delete the file is only sent to telemetry; the configuration is then
        /// written with a null URL, an empty user and password, and KeepLoggedIn set to false.
        /// </summary>
        private static void ResetLoginSettings()
        {
            try
            {
                if (ZlpIOHelper.FileExists(CentroConfigurationUtilities.ConfigPath))
                    ZlpIOHelper.DeleteFile(CentroConfigurationUtilities.ConfigPath);
            }
            catch (Exception e)
            {
                TelemetryManager.TrackException(e);
            }
            CentroConfigurationUtilities.UpdateConfiguration(null, string.Empty, string.Empty, false, out _, out _);
        }

        private async Task<bool> LoginTask(CancellationTokenSource cancellationTokenSource = null)
        {
            ErrorData errorData;
            CentroHttpClient.ConnectionResult connectionResult = CentroHttpClient.ConnectionResult.ConnectionError;
            // Each attempt replaces the shared manager. Authentication runs only when construction
            // reported no error, and a failed tenant lookup does not fail the login; it only
            // leaves IsVisualize unchanged.
            _centroManager = new CentroManager(ServerAddress, UserName, m_PasswordBox.SecurePassword);
            errorData = _centroManager.InitializationErrorData;
            if (errorData.IsEmpty && _centroManager.Authenticate(out errorData, out connectionResult, cancellationTokenSource))
            {
                var tenantResult = await _centroManager.GetTenantInfo(cancellationTokenSource);
                if (tenantResult?.IsSuccess == true)
                    IsVisualize = tenantResult.ReturnValue.LicenseLevelModel.Visualize;
                return true;
            }

            // An error is shown only when error data exists and the attempt was not cancelled. If
            // Authenticate was never reached, connectionResult keeps its ConnectionError default,
            // and any result not listed leaves the message empty.
            if (!errorData.IsEmpty && cancellationTokenSource?.IsCancellationRequested != true)
            {
                string errorMessage = string.Empty;
                switch (connectionResult)
                {
                    case CentroHttpClient.ConnectionResult.Cancelled:
                        errorMessage = Application.Current.TryFindResource("CentroConnectionCanceled").ToString();
                        break;
                    case CentroHttpClient.ConnectionResult.AuthenticationError:
                        errorMessage = Application.Current.TryFindResource("CentroConnectionCouldNotAuthenticate").ToString();
                        break;
                    case CentroHttpClient.ConnectionResult.ConnectionError:
                        errorMessage = Application.Current.TryFindResource("CentroConnectionError").ToString();
                        break;
                }

                await Execute.OnUIThreadAsync(() => MessageBox.Show(errorMessage,
                            Application.Current.TryFindResource("Error").ToString(),
                            MessageBoxButton.OK,
                            MessageBoxImage.Error,
                            errorData.Message));
            }

            return false;
        }

        private void OnPasswordBoxPasswordChanged(object sender, RoutedEventArgs e)
        {
            NotifyOfPropertyChange(() => NoValidationErrors);
        }

        /// <summary>
        /// On the finalizer path this only marks the instance disposed. On the explicit path it
        /// unhooks the password handler and disposes the static manager, which is shared by all
        /// instances.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (m_Disposed)
                return;

            if (disposing)
            {
                if (m_PasswordBox != null)
                    m_PasswordBox.PasswordChanged -= OnPasswordBoxPasswordChanged;

                _centroManager?.Dispose();
            }

            m_Disposed = true;
        }

        /// <summary>
        /// Views of any other type are ignored. The PasswordChanged subscription makes validation
        /// re-run as the user types and is removed in Dispose.
        /// </summary>
        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);
            if (!(view is LoginSettingsDialogView login))
                return;

            m_PasswordBox = login.PasswordBox;
            m_PasswordBox.PasswordChanged += OnPasswordBoxPasswordChanged;

            ServerAddress = m_LoginSettings.URL;
            UserName = m_LoginSettings.UserName;
            m_InitialKeepLoggedIn = m_LoginSettings.KeepLoggedIn;
            KeepLoggedIn = m_InitialKeepLoggedIn;

            // Setting the decrypted saved password fires PasswordChanged, which re-evaluates
            // NoValidationErrors.
            if (m_PasswordBox != null)
                m_PasswordBox.Password = EncryptionUtilities.Decrypt(m_LoginSettings.Password);

            NotifyOfPropertyChange(() => NoValidationErrors);
        }

        #endregion

        #region Overrides
        /// <summary>
        /// Persists the settings only if KeepLoggedIn was toggled. The password is re-encrypted
        /// from the box, or saved empty when the box is empty.
        /// </summary>
        protected override void OnDeactivate(bool close)
        {
            base.OnDeactivate(close);
            if (KeepLoggedIn != m_InitialKeepLoggedIn)
            {
                m_InitialKeepLoggedIn = KeepLoggedIn;
                CentroConfigurationUtilities.UpdateConfiguration(ServerAddress, UserName, string.IsNullOrEmpty(m_PasswordBox.Password) ? string.Empty : EncryptionUtilities.Encrypt(m_PasswordBox?.SecurePassword), KeepLoggedIn, out _, out _);
            }
        }
        #endregion

        #region Commands

        /// <summary>
        /// Cancels any attempt in progress and creates a fresh token, then runs LoginTask behind
        /// the busy indicator. The reset event is set in finally, so the wait ends even when
        /// LoginTask throws.
        /// </summary>
        public async void Login()
        {
            var loginString = Application.Current.TryFindResource("Login").ToString();
            var success = false;

            m_CancellationTokenSource?.Cancel();
            m_CancellationTokenSource = new CancellationTokenSource();

            await TaskUtilities.ExecuteDelayedAsynchronousActionWithBusyIndicatorAsync(m_InternalEventAggregator, async (manualResetEvent) =>
            {
                try
                {
                    success = await LoginTask(m_CancellationTokenSource);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(Application.Current.TryFindResource("Error").ToString(),
                               ex.Message,
                               MessageBoxButton.OK,
                               MessageBoxImage.Error);
                }
                finally
                {
                    manualResetEvent.Set();
                }
            }, loginString, true, m_CancellationTokenSource, false, 250, true);

            // After every attempt, the settings are reset and then rewritten with the entered URL,
            // user and KeepLoggedIn; the password is stored encrypted only after a successful
            // login and is empty otherwise.
            ResetLoginSettings();
            CentroConfigurationUtilities.UpdateConfiguration(ServerAddress, UserName, success ? EncryptionUtilities.Encrypt(m_PasswordBox?.SecurePassword) : string.Empty, KeepLoggedIn, out _, out _);
            m_InitialKeepLoggedIn = KeepLoggedIn;
            if (success)
            {
                // Sends the credentials and the Visualize flag to the outer aggregator, then
                // closes the dialog with a true result.
                m_EventAggregator.PublishOnUIThread(new UpdateLoginSettingsMessage(ServerAddress, UserName, m_PasswordBox.SecurePassword, IsVisualize));
                TryClose(true);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
