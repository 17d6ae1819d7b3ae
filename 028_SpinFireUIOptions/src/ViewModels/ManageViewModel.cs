/*
 * Backs a license-management panel: it reads the current license, seat, expiry and floating-server
 * details from ISCommon into bindable properties and runs the user's activation commands. Online
 * activation, floating-license activation and server queries run through a busy-indicator helper
 * on a private event aggregator, while license-file install runs directly on the calling thread.
 * Every activation path publishes a LicenseStatusChangedMessage on the shared aggregator. This
 * instance also subscribes to that aggregator, so its own Handle method re-reads the license and
 * raises notifications for both instance and static properties. Floating-server parameters start
 * from saved settings and are written back after the user edits them.
 */
namespace SpinFire.UI.Options.ViewModels {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.Globalization;
    using System.Linq.Expressions;
    using System.Threading;
    using System.Windows;
    using System.Windows.Input;
    using Caliburn.Micro;

    using Common.Messages;
    using Common.Utilities;
    using Common.ViewModels;

    using Core.Diagnostics;
    using License;

    using Controls.FileFolderPicker;
    using MessageBox = Controls.MessageBox.MessageBox;
    using Common.Properties;

    /// <summary>
    /// Exported to MEF under its concrete type and subscribed, in the constructor, to
    /// license-status and language messages from the shared aggregator.
    /// </summary>
    [Export(typeof(ManageViewModel))]
    public class ManageViewModel : PropertyChangedBase, IHandle<LicenseStatusChangedMessage>, IHandle<UpdateLanguageMessage> {
        #region Fields
        /// <summary>
        /// The window manager to use in displaying dialog windows
        /// </summary>
        private readonly IWindowManager windowManager;

        /// <summary>
        /// Event Aggregator for Ui level items
        /// </summary>
        private readonly IEventAggregator eventAggregator;

        /// <summary>
        /// Event Aggregator for UI Specific messages, such as the busy indicator.  This should only hold events
        /// related to this UI component
        /// </summary>
        private readonly IEventAggregator eventAggregatorInternal;

        /// <summary>
        /// The serial number of this application
        /// </summary>
        private string seatId;

        /// <summary>
        /// The computer id of this application
        /// </summary>
        private string computerId;

        /// <summary>
        /// The useage status of this application
        /// </summary>
        private bool isLicensed;

        /// <summary>
        /// The registration status of this application
        /// </summary>
        private bool isRegistered;

        /// <summary>
        /// The type of license for this application
        /// </summary>
        private string licenseTypeString;

        /// <summary>
        /// The software's license level
        /// </summary>
        private string licenseLevelString;

        /// <summary>
        /// The licensee's member/user name
        /// </summary>
        private string licensedTo;

        /// <summary>
        /// The date the software license expires
        /// </summary>
        private string licenseExpires;

        /// <summary>
        /// The date the software maintenance expires
        /// </summary>
        private string maintenanceExpires;

        /// <summary>
        /// The server name, ip address, or qualified mac address
        /// To identify the license server for a floating licence
        /// </summary>
        private string serverName;

        /// <summary>
        /// The floating license port for a floating license
        /// </summary>
        private string serverPort;

        /// <summary>
        /// The floating license serial number for a floating license
        /// </summary>
        private string serverId;

        /// <summary>
        /// A static property changed event handler
        /// </summary>
        private static PropertyChangedEventHandler staticPropertyChanged;

        /// <summary>
        /// Busy indicator view model
        /// </summary>
        private readonly BusyIndicatorViewModel busyIndicatorViewModel;
        #endregion Fields

        #region Static Events

        /// <summary>Notifies of static property changes.</summary>
        public static event PropertyChangedEventHandler StaticPropertyChanged {
            // Adds a handler without a lock. It combines the handler into a snapshot of the field
            // and stores the result only if the field still holds that snapshot. If another thread
            // changed the field in between, it retries with the newer value, so a concurrent
            // subscriber is never lost.
            add {
                PropertyChangedEventHandler handler = staticPropertyChanged;
                PropertyChangedEventHandler snapshot;

                do {
                    snapshot = handler;
                    PropertyChangedEventHandler desired = (PropertyChangedEventHandler)Delegate.Combine(snapshot, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref staticPropertyChanged, desired, snapshot);
                } while (handler != (object)snapshot);
            }
            // Works like add, using Delegate.Remove. Removing a handler that was never added
            // leaves the delegate unchanged, and the compare-and-swap still succeeds.
            remove {
                PropertyChangedEventHandler handler = staticPropertyChanged;
                PropertyChangedEventHandler snapshot;

                do {
                    snapshot = handler;
                    PropertyChangedEventHandler desired = (PropertyChangedEventHandler)Delegate.Remove(snapshot, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref staticPropertyChanged, desired, snapshot);
                } while (handler != (object)snapshot);
            }
        }
        #endregion Static Events

        #region Properties

        #region Server Parameters
        /// <summary>
        /// Property controlling whether its OK to reset the floating license server parameters
        /// </summary>
        public static bool ChangeServerParametersEnabled {
            // Disabled while a floating license is in use, so the server parameters can't be
            // changed under an active floating seat.
            get {
                return !ISCommon.IsFloatingLicenseInUse;
            }
        }

        /// <summary>
        /// The address of the pricing page
        /// </summary>
        public static string PricingPage {
            get {
                return ApplicationProperties.SpinFireCheckPricingPageRelativeUrl;
            }
        }

        /// <summary>
        /// The Navigate to pricing page command
        /// </summary>
        public static void OpenPricingPage() {
            // Hands the URL string to the system's default handler through ProcessUtilities.
            ProcessUtilities.LaunchDefaultProcess(ApplicationProperties.SpinFireCheckPricingPageRelativeUrl);
        }
        #endregion Server Parameters

        /// <summary>
        /// Exposes the busy indicator that listens to the private aggregator, so only this panel's
        /// long-running commands show it.
        /// </summary>
        public BusyIndicatorViewModel InternalBusyIndicatorViewModel => this.busyIndicatorViewModel;

        public bool IsLicensed {
            get { return isLicensed; }
            set {
                isLicensed = value;
                NotifyOfPropertyChange(() => IsLicensed);
            }
        }

        public bool IsRegistered {
            get { return isRegistered; }
            set {
                isRegistered = value;
                NotifyOfPropertyChange(() => IsRegistered);
            }
        }

        /// <summary>
        /// Raises ActivateOnlineEnabled as well, because that flag is derived from the seat text's
        /// length.
        /// </summary>
        public string SeatId {
            get { return seatId; }
            set {
                seatId = value;
                NotifyOfPropertyChange(() => SeatId);
                NotifyOfPropertyChange(() => ActivateOnlineEnabled);
            }
        }

        public string ComputerID {
            get { return computerId; }
            private set {
                computerId = value;
                NotifyOfPropertyChange(() => ComputerID);
            }
        }

        public string LicenseTypeString {
            get { return licenseTypeString; }
            private set {
                licenseTypeString = value;
                NotifyOfPropertyChange(() => LicenseTypeString);
            }
        }

        public string LicenseLevelString {
            get { return licenseLevelString; }
            private set {
                licenseLevelString = value;
                NotifyOfPropertyChange(() => LicenseLevelString);
            }
        }

        public string LicensedTo {
            get { return licensedTo; }
            private set {
                licensedTo = value;
                NotifyOfPropertyChange(() => LicensedTo);
            }
        }

        public string LicenseExpires {
            get { return licenseExpires; }
            private set {
                licenseExpires = value;
                NotifyOfPropertyChange(() => LicenseExpires);
            }
        }

        public string MaintenanceExpires {
            get { return maintenanceExpires; }
            private set {
                maintenanceExpires = value;
                NotifyOfPropertyChange(() => MaintenanceExpires);
            }
        }

        /// <summary>
        /// Raises ActivateFloatingLicenseEnabled too, since that flag depends on the server name;
        /// ServerPort does not take part in the flag.
        /// </summary>
        public string ServerName {
            get { return serverName; }
            set {
                serverName = value;
                NotifyOfPropertyChange(() => ServerName);
                NotifyOfPropertyChange(() => ActivateFloatingLicenseEnabled);
            }
        }

        public string ServerPort {
            get { return serverPort; }
            set {
                serverPort = value;
                NotifyOfPropertyChange(() => ServerPort);
            }
        }

        /// <summary>
        /// Also refreshes ActivateFloatingLicenseEnabled, which needs the server id to be at least
        /// eight characters long.
        /// </summary>
        public string ServerId {
            get { return serverId; }
            set {
                serverId = value;
                NotifyOfPropertyChange(() => ServerId);
                NotifyOfPropertyChange(() => ActivateFloatingLicenseEnabled);
            }
        }

        public static string EndOfMaintenanceBuildNumber {
            // Combines the localized "Build" resource with the maintenance build from ISCommon.
            // For a resource text B and a build of 512, the result is "(B: 512)".
            get { return string.Format("({0}: {1})", Application.Current.TryFindResource("Build"), ISCommon.MaintenanceBuild); }
        }

        public static string LicenseButtonTitle {
            // Chooses between two resource strings: one for a floating license and one for every
            // other license type.
            get { return ISCommon.LicenseType == LicenseType.Floating ? Application.Current.TryFindResource("FloatingLicense").ToString() : Application.Current.TryFindResource("Licensed").ToString(); }
        }

        public static string EndOfMaintenanceDate {
            get {
                // Forever gives the localized never-expires text. Input gives the date in the
                // current culture's long date pattern, but only when a date is present. Every
                // other mode, and Input without a date, gives an empty string.
                if (ISCommon.MaintenanceDateType == EndDataMode.Forever)
                    return Application.Current.TryFindResource("NeverExpires").ToString();

                if (ISCommon.MaintenanceDateType == EndDataMode.Input) {
                    if (ISCommon.MaintenanceExpirationDate.HasValue)
                        return ISCommon.MaintenanceExpirationDate.Value.ToString(ApplicationProperties.CurrentCultureInfo.DateTimeFormat.LongDatePattern, ApplicationProperties.CurrentCultureInfo);
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Raises the static event with a null sender, since no instance owns the value. The lambda
        /// is converted into event arguments through an extension. The null-conditional call makes
        /// it a no-op when nobody has subscribed.
        /// </summary>
        private static void NotifyStaticPropertyChanged<T>(Expression<Func<T>> expression) {
            staticPropertyChanged?.Invoke(null, expression.ToPropertyChangedEventArgs());
        }
        #region Button States

        /// <summary>
        /// Determines whether the Activate Online Button is enabled
        /// </summary>
        public bool ActivateOnlineEnabled {
            // Reads seatId.Length directly, so seatId must not be null; the constructor starts it
            // as empty. A 14-character seat leaves the button disabled, while 15 characters or
            // more enables it.
            get { return seatId.Length >= 15; }
        }

        /// <summary>
        /// Determines whether the Activate Floating License Button is enabled
        /// </summary>
        public bool ActivateFloatingLicenseEnabled {
            // Both fields are dereferenced, so each needs a non-null value. For example, the name
            // "srv" with the seven-character id "1234567" is disabled, and adding one more id
            // character enables it.
            get { return serverName.Length >= 1 && serverId.Length >= 8; }
        }
        #endregion Button States

        /// <summary>
        /// Log a seat transfer key error
        /// </summary>
        /// <param name="message">The message to log</param>
        private static void LogSeatTransferMessage(string message) {
            string title = Application.Current.TryFindResource("ConfirmSeatTransferredTitle").ToString();
            MessageBox.Show(message, title, MessageBoxButton.OK, MessageBoxImage.Information);
        }
        #endregion Properties

        #region Model Functions

        /// <summary>
        /// Updates the license information on the this user control
        /// </summary>
        private void UpdateStatus() {
            // These values go through the property setters rather than the fields, so bound views
            // and the derived button flags are notified on each refresh.
            SeatId = ISCommon.Seat;
            ComputerID = ISCommon.ComputerId;

            LicenseState state = ISCommon.LicenseState;
            LicenseType type = ISCommon.LicenseType;
            // The type text is shown only for a licensed state. Any other state, or a license type
            // not listed below, clears it to empty.
            if (state == LicenseState.Licensed) {
                switch (type) {
                    case LicenseType.NodeLocked:
                        LicenseTypeString = Application.Current.TryFindResource("NodeLocked").ToString();
                        break;

                    case LicenseType.Floating:
                        LicenseTypeString = Application.Current.TryFindResource("Floating").ToString();
                        break;

                    case LicenseType.NationalLab:
                        LicenseTypeString = Application.Current.TryFindResource("SiteLicense").ToString();
                        break;

                    default:
                        LicenseTypeString = string.Empty;
                        break;
                }
            } else {
                LicenseTypeString = string.Empty;
            }

            // License Level
            if (ISCommon.IsTrial && ISCommon.ExpirationDate != null) {
                // TimeSpan.Days keeps only whole days and truncates toward zero. An expiry 10 days
                // and 6 hours away shows "Trial Mode (10 days left)", one 20 hours away shows 0,
                // and a past expiry gives a negative count.
                int diff = (ISCommon.ExpirationDate.Value - DateTime.Now).Days;
                LicenseLevelString = $"Trial Mode ({diff} days left)";
            } else
                LicenseLevelString = state == LicenseState.Unlicensed ? "Limited Reader Mode" : "SpinFire Insight";

            // Licensee information
            LicensedTo = string.Empty;
            // All three licensee fields are cleared first, so with no license or a guest license
            // they stay blank instead of keeping values from an earlier refresh.
            LicenseExpires = string.Empty;
            MaintenanceExpires = string.Empty;
            if (type != LicenseType.None && type != LicenseType.Guest) {
                LicensedTo = ISCommon.UserName;
                CultureInfo culture = ApplicationProperties.CurrentCultureInfo;
                // An Unknown expiry mode leaves the text blank. Forever shows the never-expires
                // resource, and any other mode shows the date only when one exists.
                if (ISCommon.ExpirationDateType != EndDataMode.Unknown) {
                    // set license expiration date
                    if (ISCommon.ExpirationDateType == EndDataMode.Forever)
                        LicenseExpires = Application.Current.TryFindResource("NeverExpires").ToString();
                    else if (ISCommon.ExpirationDate != null)
                        LicenseExpires = ISCommon.ExpirationDate.Value.ToString(culture.DateTimeFormat.LongDatePattern, culture);
                }
                // Applies the same three-way rule to the maintenance date, with the same culture.
                if (ISCommon.MaintenanceDateType != EndDataMode.Unknown) {
                    // set maintenance expiration date
                    if (ISCommon.MaintenanceDateType == EndDataMode.Forever)
                        MaintenanceExpires = Application.Current.TryFindResource("NeverExpires").ToString();
                    else if (ISCommon.MaintenanceExpirationDate != null)
                        MaintenanceExpires = ISCommon.MaintenanceExpirationDate.Value.ToString(culture.DateTimeFormat.LongDatePattern, culture);
                }
            }

            // Server fields are overwritten only for a floating license. Otherwise they keep the
            // values loaded from settings or set by an earlier edit.
            if (type == LicenseType.Floating) {
                ServerName = ISCommon.ServerName;
                ServerId = ISCommon.ServerId;
                ServerPort = ISCommon.ServerPort;
            }
        }
        #endregion Model Functions

        #region Command Functions
        /// <summary>
        /// Launch the online help system
        /// </summary>
        public static void OnLineHelp() {
            ProcessUtilities.LaunchDefaultProcess(ApplicationProperties.SpinFireHelpUri.ToString());
        }

        /// <summary>
        /// Handle License updates
        /// </summary>
        /// <param name="message">The license change notification message</param>
        public void Handle(LicenseStatusChangedMessage message) {
            // Refreshes the instance properties first. IsLicensed is then set from ISCommon, and
            // the three static values are announced because they read license state on each get.
            UpdateStatus();
            IsLicensed = ISCommon.HasLicense;

            NotifyStaticPropertyChanged(() => LicenseButtonTitle);
            NotifyStaticPropertyChanged(() => EndOfMaintenanceBuildNumber);
            NotifyStaticPropertyChanged(() => EndOfMaintenanceDate);
        }

        /// <summary>
        /// Update the UI when language changes
        /// </summary>
        /// <param name="message">The language update request message</param>
        public void Handle(UpdateLanguageMessage message) {
            // A language change re-reads every resource-based string. The status refresh rebuilds
            // the localized instance texts, and the static notifications make bound views query
            // the static getters again. IsLicensed is not touched here, because the license itself
            // has not changed.
            UpdateStatus();
            NotifyStaticPropertyChanged(() => EndOfMaintenanceDate);
            NotifyStaticPropertyChanged(() => EndOfMaintenanceBuildNumber);
            NotifyStaticPropertyChanged(() => LicenseButtonTitle);
        }

        /// <summary>
        /// Activate the software using the seat code
        /// </summary>
        public async void ActivateOnline() {
            // A fresh token per attempt. It goes to both the helper and ISCommon, and the work
            // checks it after each network call so a cancelled attempt stops silently.
            var cancellationTokenSource = new CancellationTokenSource();
            await TaskUtilities.ExecuteWithBusyIndicatorAsync(this.eventAggregatorInternal, () => {
                var activationStatus = LicenseStatus.None;
                var tryAgain = false;
                var errorData = default(ErrorData);
                string errorMsg = string.Empty;

                // The loop keeps going while tryAgain is false. Each pass first sets it to true,
                // so an outcome ends the loop unless one of the cases below resets it to ask for
                // another activation.
                while (!tryAgain) {
                    activationStatus = ISCommon.ActivateOnline(seatId, cancellationTokenSource, true, out errorData);
                    // After cancellation the lambda returns early. No status message is published
                    // and no result dialog is shown.
                    if (cancellationTokenSource.IsCancellationRequested)
                        return;
                    tryAgain = true;
                    switch (activationStatus) {
                        // If the seat is taken and the user agrees to transfer it, the transfer
                        // runs. A transfer status of None sets tryAgain to false, so activation is
                        // retried with the same seat. Any other transfer status ends the loop with
                        // that status. If the user declines, the seat codes are put on the
                        // clipboard and the loop ends with SeatAlreadyInUse.
                        case LicenseStatus.SeatAlreadyInUse:
                            if (SeatTransferKeyDialog()) {
                                activationStatus = ISCommon.OnlineSeatTransfer(cancellationTokenSource, out errorMsg, out errorData);
                                if (cancellationTokenSource.IsCancellationRequested)
                                    return;
                                tryAgain = activationStatus != LicenseStatus.None;
                            } else
                                ISCommon.TransferSeatCodesToClipboard();
                            break;

                        case LicenseStatus.ProxyAuthenticationFailed:
                            // The stored credential is cleared before the prompt, so cancelling
                            // the prompt leaves no stale credential. Only an accepted dialog
                            // stores the new credential and sets tryAgain to false, which reaches
                            // the loop through the captured variable and causes a retry.
                            ProxySettings.Credential = null;
                            Execute.OnUIThread(() => {
                                // The prompt's description is built from a resource format, filled
                                // with the localized word for activation and the proxy address.
                                var vm = new ProxyCredentialsViewModel(string.Format(
                                        Application.Current.TryFindResource("ProxyServerAuthenticationDescription").ToString(),
                                        Application.Current.TryFindResource("Activation"),
                                        ISCommon.ProxyServerAddress));
                                if (this.windowManager.ShowDialog(vm).GetValueOrDefault()) {
                                    ProxySettings.Credential = vm.Credential;
                                    tryAgain = false;
                                }
                            });
                            break;
                    }
                }

                // None is the success status. Both branches publish the status change, so the
                // panel and other subscribers refresh whether activation worked or not.
                if (activationStatus == LicenseStatus.None) {
                    this.eventAggregator.PublishOnUIThread(new LicenseStatusChangedMessage());
                    OnActivationSuccessful();
                } else {
                    this.eventAggregator.PublishOnUIThread(new LicenseStatusChangedMessage());
                    Execute.OnUIThread(() => {
                        string title = Application.Current.TryFindResource("SpinFireActivation").ToString();
                        // A server error shows the server-status dialog with no seat data and the
                        // activation-failed note. Any other failure shows a message box.
                        if (activationStatus == LicenseStatus.LicenseServerError) {
                            var vm = new LicenseServerStatusViewModel(
                                null,
                                null,
                                null) {
                                DisplayName = title,
                                PostMessage = Application.Current.TryFindResource("ActivationFailed").ToString()
                            };

                            this.windowManager.ShowDialog(vm);
                        } else {
                            string licenseStatusDesc = LicenseUtilities.GetStatusDescription(activationStatus, errorData.Message);
                            // If no description exists for the status, the generic failure text is
                            // used, followed by the error data's message when the error data is
                            // not empty.
                            if (String.IsNullOrEmpty(licenseStatusDesc)) {
                                licenseStatusDesc = Application.Current.TryFindResource("ActivationFailed").ToString();
                                licenseStatusDesc += !errorData.IsEmpty ? Environment.NewLine + errorData.Message : string.Empty;
                            }

                            // errorMsg is set only by the seat-transfer path, so it adds text only
                            // when a transfer was tried and reported something.
                            if (!String.IsNullOrEmpty(errorMsg))
                                licenseStatusDesc += Environment.NewLine + errorMsg;

                            MessageBox.Show(licenseStatusDesc, title, MessageBoxButton.OK, MessageBoxImage.Error, errorData.Details);
                        }
                    });
                }
            }, Application.Current.TryFindResource("ActivateOnline").ToString(),
                true, cancellationTokenSource, true);
        }

        /// <summary>
        /// A synchronous variant with no busy indicator, no retry loop and no dialogs. It passes
        /// checkLimits as false and reports success as a true return.
        /// </summary>
        public bool ActivateOnline(out ErrorData errorData) {
            var cancellationTokenSource = new CancellationTokenSource();
            return ISCommon.ActivateOnline(seatId, cancellationTokenSource, checkLimits: false, out errorData) == LicenseStatus.None;
        }

        /// <summary>
        /// Function to activate the software if the user presses the Enter Key in the seat id text box
        /// </summary>
        /// <param name="e"></param>
        public void OnSeatIdKeyDown(KeyEventArgs e) {
            // Pressing Return starts the same activation as the button, without checking
            // ActivateOnlineEnabled first.
            if (e.Key == Key.Return)
                ActivateOnline();
        }

        /// <summary>
        /// Query seats from currently configured floating license server
        /// </summary>
        public async void ServerStatus() {
            string title = Application.Current.TryFindResource("ServerStatusTitle").ToString();
            var status = LicenseStatus.None;
            int errorCode = 0;
            int totalSeats = 0;
            int inUseSeats = 0;
            List<FloatingLicenseUserItem> seats = null;
            // The query runs inside the busy-indicator helper and writes its results into the
            // captured locals. The code after the await reads those locals once the helper
            // completes.
            await TaskUtilities.ExecuteWithBusyIndicatorAsync(this.eventAggregatorInternal, () => {
                status = ISCommon.SeatStatusRequest(serverName, serverId, serverPort, out totalSeats, out inUseSeats, out seats, out errorCode);
            }, title + "...", true, null, true);
            // Errors other than a server error are shown as a message box. A zero error code
            // passes null detail to the description lookup. A server error falls through to the
            // status dialog, just like success does.
            if (status != LicenseStatus.None && status != LicenseStatus.LicenseServerError) {
                string licenseStatusDesc = LicenseUtilities.GetStatusDescription(status, errorCode != 0 ? errorCode.ToString() : null);
                MessageBox.Show(licenseStatusDesc, title, MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
            var vm = new LicenseServerStatusViewModel(seats, totalSeats, inUseSeats) {DisplayName = title };
            this.windowManager.ShowDialog(vm);
        }

        /// <summary>
        /// Allow user to input server parameters
        /// </summary>
        public void ChangeServerParameters() {
            // The dialog is pre-filled with the current values, and nothing changes unless the
            // dialog returns true.
            var vm = new ServerParametersDialogViewModel(serverName, serverId, serverPort, this.windowManager) {
                DisplayName = Application.Current.TryFindResource("ServerParametersDialogTitle").ToString()
            };
            bool? result = this.windowManager.ShowDialog(vm);
            if (result.GetValueOrDefault()) {
                // Name and id are set through the properties, so the enable flag is recalculated
                // before it is checked below.
                ServerName = vm.ServerName;
                ServerPort = vm.ServerPort;
                ServerId = vm.ServerId;

                if (ActivateFloatingLicenseEnabled) {
                    // ActivateFloatingLicense is async void, so this call returns at its first
                    // await. The settings below can therefore be saved before activation finishes.
                    ActivateFloatingLicense();
                }

                // The values are saved whether or not activation was started. For example, a
                // seven-character id is kept even though it does not enable activation.
                Settings.Default.ServerName = ServerName;
                Settings.Default.ServerId = ServerId;
                Settings.Default.ServerPort = ServerPort;
                Settings.Default.Save();
            }
        }

        /// <summary>
        /// Activate a floating license
        /// </summary>
        public async void ActivateFloatingLicense() {
            var cancellationTokenSource = new CancellationTokenSource();
            await TaskUtilities.ExecuteWithBusyIndicatorAsync(this.eventAggregatorInternal, () => {
                // Uses the property values, so the server values currently shown are what is sent.
                LicenseStatus activationStatus = ISCommon.ActivateFloating(
                    ServerName, ServerId, ServerPort,
                    cancellationTokenSource,
                    out var errMsg);

                // Published for every outcome before the result is shown, so dependent views
                // refresh even when activation fails.
                this.eventAggregator.PublishOnUIThread(new LicenseStatusChangedMessage());

                if (activationStatus == LicenseStatus.None)
                    OnActivationSuccessful();
                else
                    Execute.OnUIThread(() => {
                        string title = Application.Current.TryFindResource("FloatingLicenseErrorTitle").ToString();
                        if (activationStatus == LicenseStatus.LicenseServerError) {
                            var vm = new LicenseServerStatusViewModel(
                                null,
                                null,
                                null) {
                                DisplayName = title
                            };
                            // When the failure leaves the application without any license, the
                            // user is also told that it is in reader mode.
                            if (!ISCommon.HasLicense)
                                vm.PostMessage = Application.Current.TryFindResource("InReaderMode").ToString();
                            this.windowManager.ShowDialog(vm);
                        } else {
                            // The out error value is converted to text with ToString and used as
                            // the detail for the status description.
                            string licenseStatusDesc = LicenseUtilities.GetStatusDescription(activationStatus, errMsg.ToString());
                            if (!ISCommon.HasLicense)
                                licenseStatusDesc += $"{Environment.NewLine}{Application.Current.TryFindResource("InReaderMode")}";
                            MessageBox.Show(licenseStatusDesc, title, MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                    });
            }, Application.Current.TryFindResource("ActivateFloatingLicense").ToString(),
                true, cancellationTokenSource, true);
        }

        /// <summary>
        /// Display a confirm seat transfer dialog
        /// </summary>
        /// <returns>Response from the user</returns>
        private static bool SeatTransferKeyDialog() {
            string title = Application.Current.TryFindResource("ConfirmSeatTransferTitle").ToString();
            // Returns true only when the user answers Yes. Closing the box any other way counts as
            // No.
            return MessageBox.Show(Application.Current.TryFindResource("ConfirmSeatTransferMessage").ToString(),
                title,
                MessageBoxButton.YesNo,
                MessageBoxImage.Question) == MessageBoxResult.Yes;
        }

        /// <summary>
        /// Notify the user about the result of a successful activation
        /// </summary>
        public static void OnActivationSuccessful() {
            // Activation can succeed yet leave the state other than Licensed. In that case, the
            // user sees the unsupported-version and reader-mode texts instead of the success text.
            bool startClient = (ISCommon.LicenseState == LicenseState.Licensed);

            string message;
            if (!startClient)
                message = Application.Current.TryFindResource("VersionNotSupported") + Environment.NewLine + Application.Current.TryFindResource("InReaderMode");
            else
                message = string.Format(Application.Current.TryFindResource("ActivationSuccessful").ToString(), "SpinFire Insight");
            // The title resource is used as a format string filled with the product name, as is
            // the success message above.
            string title = string.Format(Application.Current.TryFindResource("SpinFireActivation").ToString(), "SpinFire Insight");

            MessageBox.Show(message, title, MessageBoxButton.OK, MessageBoxImage.Information);
        }

        public void ReadLicenseFile() {
            // Offers "License.al" as the default file name. An empty or null path means the picker
            // was cancelled, and nothing happens.
            string path = FileFolderPicker.OpenFile("License.al", null, FileFiltersUtilities.LicenseFilter);
            if (!String.IsNullOrEmpty(path)) {
                // Runs the install on the calling thread with no busy indicator, then publishes
                // the status change for any outcome.
                LicenseStatus activationStatus = ISCommon.InstallLicense(path, out int errorCode);
                this.eventAggregator.PublishOnUIThread(new LicenseStatusChangedMessage());
                if (activationStatus != LicenseStatus.None) {
                    string title = Application.Current.TryFindResource("SpinFireActivation").ToString();
                    // A server error shows the server-status dialog with no seat data. Other
                    // failures show a description built from the numeric error code.
                    if (activationStatus == LicenseStatus.LicenseServerError) {
                        var vm = new LicenseServerStatusViewModel(
                            null,
                            null,
                            null) {
                            DisplayName = title
                        };
                        this.windowManager.ShowDialog(vm);
                    } else {
                        string licenseStatusDesc = LicenseUtilities.GetStatusDescription(activationStatus, errorCode.ToString());
                        // When the status has no description, the generic invalid-license-file
                        // text is shown instead.
                        if (string.IsNullOrEmpty(licenseStatusDesc))
                            licenseStatusDesc = Application.Current.TryFindResource("InvalidLicenseFile").ToString();
                        MessageBox.Show(licenseStatusDesc, title, MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                } else
                    OnActivationSuccessful();
            }
        }
        #endregion Command Functions

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="windowManager">A window manager to use in displaying dialog boxes</param>
        /// <param name="events">Ui Level event aggregator</param>
        public ManageViewModel(IWindowManager windowManager, IEventAggregator events) {
            // The subscription to license and language messages is made here, before the string
            // fields get their starting values below.
            this.windowManager = windowManager;
            this.eventAggregator = events;
            this.eventAggregator.Subscribe(this);

            // initialize strings
            seatId = string.Empty;
            // All display strings start empty and not null, because the button flags read the
            // lengths of the seat id and server fields.
            computerId = string.Empty;
            licenseTypeString = string.Empty;
            licenseLevelString = string.Empty;
            licensedTo = string.Empty;
            licenseExpires = string.Empty;
            maintenanceExpires = string.Empty;

            // Server values are loaded from settings before UpdateStatus, which replaces them only
            // when the current license is floating.
            serverName = Settings.Default.ServerName;
            serverPort = Settings.Default.ServerPort;
            serverId = Settings.Default.ServerId;
            // update fields with licensing info
            UpdateStatus();

            // Set through the fields, not the properties, so no change notification is raised
            // during construction.
            isLicensed = ISCommon.HasLicense;
            isRegistered = Settings.Default.IsRegistered;

            // A private aggregator handles busy-indicator traffic, so these messages don't reach
            // the application-wide aggregator.
            this.eventAggregatorInternal = new EventAggregator();

            this.busyIndicatorViewModel = new BusyIndicatorViewModel(this.eventAggregatorInternal);
        }
    }
}
