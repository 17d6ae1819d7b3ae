/*
 * Shows the current license state and lets the user activate a license online by seat ID, through
 * a floating license server, or from a license file. Each activation path runs its blocking
 * LicenseHelper call inside TaskUtilities.ExecuteWithBusyIndicatorAsync and then publishes
 * LicenseStatusChangedMessage. Because this view model subscribes to that message, the publish
 * also makes it re-read every display field from LicenseHelper.Instance in UpdateLicenseStatus.
 * Success ends in OnActivationSuccessful; failures show a message box, or a server status dialog
 * when the status is ServerNotReady. Server name, ID and port come from Settings.Default and are
 * saved back when the user changes them.
 */
namespace SpinFire.UI.Options.ViewModels
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel.Composition;
	using System.Threading;
	using System.Windows;
	using System.Windows.Input;

    using Caliburn.Micro;

    using SpinFire.Common;
	using SpinFire.Common.Messages;
	using SpinFire.Common.Properties;
	using SpinFire.Common.Utilities;
    using SpinFire.Common.ViewModels;
	using SpinFire.Controls.FileFolderPicker;
	using SpinFire.Controls.MessageBox;
	using SpinFire.Core.Diagnostics;
    using SpinFire.License;

	using MessageBox = SpinFire.Controls.MessageBox.MessageBox;

    [Export(typeof(ActivationViewModel))]
	public class ActivationViewModel : PropertyChangedBase, 
        IHandle<LicenseStatusChangedMessage>,
        IHandle<UpdateLanguageMessage>
	{
		/// <summary>
		/// Opens the proxy credential, server parameter and server status dialogs.
		/// </summary>
		private readonly IWindowManager windowManager;

		/// <summary>
		/// The injected aggregator: it carries license and language messages in both directions,
		/// since this instance subscribes to it in the constructor.
		/// </summary>
		private readonly IEventAggregator eventAggregator;

		/// <summary>
		/// A private aggregator created in the constructor and shared only with the busy indicator,
		/// so busy messages from the activation tasks reach that indicator alone.
		/// </summary>
		private readonly IEventAggregator localEventAggregator;

		// Activation
		private string seatId;
		private string computerID;
		private string licenseTypeString;
		private string licenseLevelString;
		private string licensedTo;
		private string licenseExpires;
		private string maintenanceExpires;

		// Floating license parameters
		private string serverName;
		private string serverPort;
		private string serverId;

	    /// <summary>
	    /// Server parameters cannot be changed in test builds.
	    /// </summary>
	    public static bool ChangeServerParametersEnabled => !LicenseHelper.Instance.IsTestBuild;

	    private readonly BusyIndicatorViewModel internalBusyIndicatorViewModel;

	    public BusyIndicatorViewModel InternalBusyIndicatorViewModel
	    {
	        get { return internalBusyIndicatorViewModel; }
	    }

	    public string SeatId
	    {
	        get { return seatId; }
	        set 
			{ 
                seatId = value;
                NotifyOfPropertyChange(() => SeatId);
                NotifyOfPropertyChange(()=>ActivateOnlineEnabled);
            }
	    }

        public string ComputerID
        {
            get { return computerID; }
            private set 
			{ 
                computerID = value; 
                NotifyOfPropertyChange(() => ComputerID);
            }
        }

	    public string LicenseTypeString
	    {
	        get { return licenseTypeString; }
	        private set 
			{ 
                licenseTypeString = value; 
                NotifyOfPropertyChange(() => LicenseTypeString);
            }
	    }

		public string LicenseLevelString
		{
			get { return licenseLevelString; }
		    private set
		    {
                licenseLevelString = value;
                NotifyOfPropertyChange(() => LicenseLevelString);
            }
		}

        public string LicensedTo
        {
            get { return licensedTo; }
            private set 
			{ 
                licensedTo = value; 
                NotifyOfPropertyChange(() => LicensedTo);
            }
        }

        public string LicenseExpires
        {
            get { return licenseExpires; }
            private set 
			{ 
                licenseExpires = value; 
                NotifyOfPropertyChange(() => LicenseExpires);
            }
        }

        public string MaintenanceExpires
        {
            get { return maintenanceExpires; }
            private set 
			{ 
                maintenanceExpires = value; 
                NotifyOfPropertyChange(() => MaintenanceExpires);
            }
        }

	    public string ServerName
	    {
	        get { return serverName; }
	        set 
			{ 
                serverName = value;
                NotifyOfPropertyChange(() => ServerName);
                NotifyOfPropertyChange(() => ActivateFloatingLicenseEnabled);
            }
	    }

		public string ServerPort
		{
			get { return serverPort; }
		    set
		    {
                serverPort = value;
                NotifyOfPropertyChange(() => ServerPort);
            }
		}

		public string ServerId
		{
			get { return serverId; }
		    set
		    {
                serverId = value;
                NotifyOfPropertyChange(() => ServerId);
                NotifyOfPropertyChange(() => ActivateFloatingLicenseEnabled);
            }
		}

	    /// <summary>
	    /// Online activation is offered only for seat IDs of at least 15 characters; a 14-character
	    /// ID gives false. SeatId's setter raises the change notice for this property.
	    /// </summary>
	    public  bool ActivateOnlineEnabled => seatId.Length >= 15;

        /// <summary>
        /// Needs a non-empty server name and a server ID of at least 8 characters; ServerName and
        /// ServerId both raise the change notice for this property, and ServerPort is not checked.
        /// </summary>
        public bool ActivateFloatingLicenseEnabled => serverName.Length >= 1 && serverId.Length >= 8;

        /// <summary>
        /// Asks the user to confirm a seat transfer and returns true only when they choose Yes.
        /// </summary>
        private static bool SeatTransfer()
		{
			string caption = Application.Current.TryFindResource("ConfirmSeatTransferTitle").ToString();
			string message = Application.Current.TryFindResource("ConfirmSeatTransferMessage").ToString();

			return MessageBox.Show(message, caption, MessageBoxButton.YesNo, MessageBoxImage.Question, null, false) == MessageBoxResult.Yes;
		}

		/// <summary>
		/// Shows the given seat ID as the message body under the seat-transferred title.
		/// </summary>
		private static void SeatTransfered(string seatId)
		{
			string caption = Application.Current.TryFindResource("ConfirmSeatTransferredTitle").ToString();
			string message = seatId;

			MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Information, null, false);
		}

		/// <summary>
		/// Rebuilds every displayed license field from LicenseHelper.Instance, setting each one
		/// through its property so the view is notified. The constructor calls it, and so do both
		/// message handlers, which means any LicenseStatusChangedMessage, including the ones this
		/// class publishes after activation, refreshes the view.
		/// </summary>
		void UpdateLicenseStatus()
		{
			SeatId = LicenseHelper.Instance.SeatId;
			ComputerID = LicenseHelper.Instance.MachineId;
            
			// A license type is shown only for a valid license; an unknown type or an invalid
			// license leaves the text empty.
			if (LicenseHelper.Instance.LicenseStatus == LicenseStatus.Valid)
			{
	                switch (LicenseHelper.Instance.LicenseType)
	                {
                        case LicenseType.Nodelocked:
                            LicenseTypeString = Application.Current.TryFindResource("NodeLocked").ToString();
		                    break;
                        case LicenseType.Floating:
                            LicenseTypeString = Application.Current.TryFindResource("Floating").ToString();
                            break;
		                case LicenseType.SiteLicense:
							LicenseTypeString = Application.Current.TryFindResource("SiteLicense").ToString();
			                break;
                        default:
                            LicenseTypeString = string.Empty;
                            break;
	                }
			}
			else
			{
				LicenseTypeString = string.Empty;
			}

			if (LicenseHelper.Instance.IsTestBuild && LicenseHelper.Instance.TrialExpiryUtc.HasValue)
			{
				// TimeSpan.Days drops the partial day, so 2 days and 20 hours left shows as 2.
				var trialDaysLeft = (LicenseHelper.Instance.TrialExpiryUtc.Value - DateTime.Now).Days;
				LicenseLevelString = string.Format("Trial Mode ({0} days left)", trialDaysLeft);
			}
			else
			{
				LicenseLevelString = LicenseHelper.Instance.IsReadOnly ? "Limited Reader Mode" : "SpinFire Insight";
			}

			// The three fields are cleared first, so a switch to a floating license does not leave
			// values from an earlier node-locked or site license on screen.
			LicensedTo = string.Empty;
			LicenseExpires = string.Empty;
			MaintenanceExpires = string.Empty;
            if (LicenseHelper.Instance.LicenseType == LicenseType.Nodelocked || 
				LicenseHelper.Instance.LicenseType == LicenseType.SiteLicense)
            {
	            LicensedTo = LicenseHelper.Instance.LicensedTo;
				var culture = ApplicationProperties.CurrentCultureInfo;
	            // AtRisk leaves the field empty, Forever shows the NeverExpires resource, and any
	            // other value is formatted with the current culture's long date pattern. A null
	            // expiry also leaves the field empty.
	            if (LicenseHelper.Instance.LicenseExpiryUtc != DateTimeZero.AtRisk)
	            {
		            if (LicenseHelper.Instance.LicenseExpiryUtc == DateTimeZero.Forever)
		            {
			            LicenseExpires = Application.Current.TryFindResource("NeverExpires").ToString();
		            }
		            else if (LicenseHelper.Instance.LicenseExpiryUtc.HasValue)
		            {
			            LicenseExpires =
				            LicenseHelper.Instance.LicenseExpiryUtc.Value.ToString(culture.DateTimeFormat.LongDatePattern, culture);
		            }
	            }

	            if (LicenseHelper.Instance.MaintenanceExpiryUtc != DateTimeZero.AtRisk)
	            {
		            if (LicenseHelper.Instance.MaintenanceExpiryUtc == DateTimeZero.Forever)
		            {
			            MaintenanceExpires = Application.Current.TryFindResource("NeverExpires").ToString();
		            }
		            else if (LicenseHelper.Instance.MaintenanceExpiryUtc.HasValue)
		            {
			            MaintenanceExpires =
				            LicenseHelper.Instance.MaintenanceExpiryUtc.Value.ToString(culture.DateTimeFormat.LongDatePattern, culture);
		            }
	            }
            }

			// For other license types the server fields keep whatever they already hold, which
			// starts out as the saved settings.
			if (LicenseHelper.Instance.LicenseType == LicenseType.Floating)
			{
			    ServerName = LicenseHelper.Instance.LicenseServerIP;
				ServerId = LicenseHelper.Instance.LicenseServerId;
				ServerPort = LicenseHelper.Instance.LicenseServerPort;
			}
		}

	    public static void OnLineHelp()
	    {
			ProcessUtilities.LaunchDefaultProcess(ApplicationProperties.HelpSetupLicensePageUri.ToString());
	    }

        /// <summary>
        /// Activates the seat ID online inside the busy indicator; the shared
        /// CancellationTokenSource lets the indicator cancel the run. A cancelled run returns
        /// without publishing a status change or showing any message.
        /// </summary>
        public async void ActivateOnline()
		{
            CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();

		    await TaskUtilities.ExecuteWithBusyIndicatorAsync(
                localEventAggregator,
                delegate
                {
                    bool authenticationOk = false;
                    string auth = string.Empty;
                    ErrorData errorData = default(ErrorData);
                    LicenseStatus licenseStatus = LicenseStatus.Valid;
                    // The loop repeats only when authenticationOk ends an iteration false. That
                    // happens when the user entered proxy credentials, or when the transfer retry
                    // asked again for proxy authentication; each repeat calls ActivateOnline with
                    // SeatId again.
                    do
                    {
                        licenseStatus = LicenseHelper.Instance.ActivateOnline(SeatId, cancellationTokenSource, out errorData);
                        if (cancellationTokenSource.IsCancellationRequested)
                        {
                            return;
                        }

                        authenticationOk = true;
                        switch (licenseStatus)
			            {
                            case LicenseStatus.TransferRequired:
				                if (SeatTransfer())
				                {
					                // This retry uses the overload without a seat ID and also
					                // returns auth text, which is added to the error message
					                // later.
					                licenseStatus = LicenseHelper.Instance.ActivateOnline(cancellationTokenSource, out auth, out errorData);
					                if (cancellationTokenSource.IsCancellationRequested)
					                {
						                return;
					                }

					                authenticationOk = !licenseStatus.ProxyAuthenticationRequired();
				                }
				                else
				                {
					                // If the user declines the transfer, the license is
					                // deactivated and the status stays TransferRequired, so the
					                // run ends in the error message below.
					                LicenseHelper.Instance.Deactivate();
				                }
				                break;
                            case LicenseStatus.ProxyAuthenticationRequired:
                                // The stored credential is cleared before prompting. If the dialog
                                // is cancelled, authenticationOk stays true, the loop ends, and
                                // the ProxyAuthenticationRequired status is reported as an error.
                                ProxySettings.Credential = null;
                                // Caliburn's Execute.OnUIThread finishes the delegate before it
                                // returns, so the while check sees the authenticationOk value set
                                // inside the dialog callback.
                                Execute.OnUIThread(delegate
                                {
					                var dlg = new ProxyCredentialsViewModel(string.Format(Application.Current.TryFindResource("ProxyServerAuthenticationDescription").ToString(),
                                        Application.Current.TryFindResource("Activation"), LicenseHelper.Instance.ProxyServerAddress));
                                    bool? response = windowManager.ShowDialog(dlg);
                                    if (response == true)
					                {
						                ProxySettings.Credential = dlg.Credential;
						                authenticationOk = false;
					                }
                                });
					            break;
			            }
			        } while (authenticationOk == false);

                    // Publishing makes this instance's Handle run UpdateLicenseStatus, so the view
                    // shows the new state whether or not activation succeeded.
                    eventAggregator.PublishOnUIThread(new LicenseStatusChangedMessage());

                    if (licenseStatus == LicenseStatus.Valid)
                    {
                        OnActivationSuccessful();
                        return;
                    }

                    Action onUIAction = delegate
		            {
                        string caption = Application.Current.TryFindResource("SpinFireActivation").ToString();
                        switch (licenseStatus)
				        {
						    case LicenseStatus.ServerNotReady:
							    var serverVm = new LicenseServerStatusViewModel(null, null, null){DisplayName = caption};
							    serverVm.PostMessage = Application.Current.TryFindResource("ActivationFailed").ToString();
							    windowManager.ShowDialog(serverVm);
						        break;
                            default:
                                // If GetStatusDescription gives nothing for this status, the
                                // generic ActivationFailed text is used, followed by any error
                                // message on its own line.
                                var message = LicenseUtilities.GetStatusDescription(licenseStatus, errorData.Message);
                                if (string.IsNullOrEmpty(message))
                                {
                                    message = Application.Current.TryFindResource("ActivationFailed").ToString();
                                    message += !errorData.IsEmpty ? Environment.NewLine + errorData.Message : string.Empty;
                                }
                                if (string.IsNullOrEmpty(auth) == false)
                                {
                                    message = message + Environment.NewLine + auth;
                                }
                                MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Error, errorData.Details, false);
                                break;
				        }
		            };
                    Execute.OnUIThread(onUIAction);
                }, 
                Application.Current.TryFindResource("ActivateOnline").ToString(), 
                cancellationTokenSource: cancellationTokenSource);
		}

		/// <summary>
		/// Pressing Return in the seat ID box starts online activation.
		/// </summary>
		public void OnSeatIdKeyDown(KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				ActivateOnline();
			}
		}

		/// <summary>
		/// The locals are captured by the background delegate, filled through its out parameters,
		/// and read only after the await completes.
		/// </summary>
		public async void ServerStatus()
		{
			var windowTitle = Application.Current.TryFindResource("ServerStatusTitle").ToString();

			int serverPort = 0;
			int status = 0;
			LicenseStatus licenseStatus = LicenseStatus.Valid;
			List<FloatingLicenseUserItem> licensePacks = null;
			int maxLicenses = 0;

			await TaskUtilities.ExecuteWithBusyIndicatorAsync(localEventAggregator, 
			delegate
			{
				licenseStatus = LicenseHelper.Instance.GetServerStatus(ServerName, ServerId, ServerPort,
					out serverPort, out maxLicenses, out licensePacks, out status);
			}, 
			windowTitle + "...");

            // ServerNotReady still opens the status dialog below; any other non-valid status shows
            // an error instead. A non-zero status code is passed to the description, and zero
            // passes null.
            if (licenseStatus != LicenseStatus.Valid && licenseStatus != LicenseStatus.ServerNotReady)
            {
                MessageBox.Show(LicenseUtilities.GetStatusDescription(licenseStatus, 
                        status != 0 ? status.ToString() : null), 
					windowTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

			var vm = new LicenseServerStatusViewModel(licensePacks, serverPort, maxLicenses, null, null, null){DisplayName = windowTitle};
			windowManager.ShowDialog(vm);
		}

		/// <summary>
		/// Settings change only when the dialog returns true. The new values are assigned before
		/// activation so that ActivateFloatingLicenseEnabled sees them.
		/// </summary>
		public void ChangeServerParameters()
		{
			ServerParametersDialogViewModel dlg = new ServerParametersDialogViewModel(ServerName, ServerId, ServerPort, windowManager);
			dlg.DisplayName = Application.Current.TryFindResource("ServerParametersDialogTitle").ToString();
			bool? result = windowManager.ShowDialog(dlg);
			if (result == true)
			{
				ServerName = dlg.ServerName;
				ServerPort = dlg.ServerPort;
				ServerId = dlg.ServerId;
				
				if (ActivateFloatingLicenseEnabled)
				{
					// ActivateFloatingLicense is async void and is not awaited, so the settings
					// below are saved right away, whether activation later succeeds or fails.
					ActivateFloatingLicense();
				}

				Settings.Default.ServerName = ServerName;
				Settings.Default.ServerId = ServerId;
				Settings.Default.ServerPort = ServerPort;
				Settings.Default.Save();
			}
		}

		/// <summary>
		/// Asks the floating server named by ServerName, ServerId and ServerPort for a license
		/// inside a cancellable busy indicator. As with online activation, it then publishes a
		/// status change and reports the result on the UI thread.
		/// </summary>
		public async void ActivateFloatingLicense()
		{
            CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();

		    await TaskUtilities.ExecuteWithBusyIndicatorAsync(
                localEventAggregator,
                delegate
                {
                    int status;
                    LicenseStatus licenseStatus = LicenseHelper.Instance.ActivateFloating(ServerName, ServerId, ServerPort, cancellationTokenSource,
						out status);

                    eventAggregator.PublishOnUIThread(new LicenseStatusChangedMessage());

                    if (licenseStatus == LicenseStatus.Valid)
                    {
                        OnActivationSuccessful();
                        return;
                    }

			        Action onUIAction = delegate
			        {
					    var caption = Application.Current.TryFindResource("FloatingLicenseErrorTitle").ToString();
					    switch (licenseStatus)
					    {
						    case LicenseStatus.ServerNotReady:
							    var vm = new LicenseServerStatusViewModel(null, null, null) {DisplayName = caption};
							    // The reader-mode note is added for ServerNotReady only when the
							    // application is not perpetual.
							    if (ApplicationProperties.Perpetual == false)
							    {
								    vm.PostMessage = Application.Current.TryFindResource("InReaderMode").ToString();
							    }
							    windowManager.ShowDialog(vm);
							    break;
						    default:
							    // The raw status code is always passed to the description here,
							    // even when it is zero.
							    var msg = LicenseUtilities.GetStatusDescription(licenseStatus, status.ToString());
							    if (LicenseHelper.Instance.IsReadOnly)
							    {
								    msg += string.Format("{0}{1}", Environment.NewLine, Application.Current.TryFindResource("InReaderMode"));
							    }
							    MessageBox.Show(msg, caption, MessageBoxButton.OK, MessageBoxImage.Error);
							    break;
					    }
			        };
                    Execute.OnUIThread(onUIAction);
                },
                Application.Current.TryFindResource("ActivateFloatingLicense").ToString(), 
                cancellationTokenSource: cancellationTokenSource);
		}

		public void Handle(LicenseStatusChangedMessage message)
		{
			UpdateLicenseStatus();
		}

        /// <summary>
        /// For a floating license whose maintenance date is earlier than the release date, for
        /// example maintenance ending the day before release, this reports that the version is not
        /// supported and the app is in reader mode. Otherwise it shows the activation success text,
        /// with the product name filled into the resource's format string.
        /// </summary>
        public static void OnActivationSuccessful()
        {
			var msg = LicenseHelper.Instance.LicenseType == LicenseType.Floating &&
				LicenseHelper.Instance.LicenseMaintenanceExpiration.Date < ApplicationProperties.ReleaseDate.Date ?
				Application.Current.TryFindResource("VersionNotSupported") + Environment.NewLine + 
					Application.Current.TryFindResource("InReaderMode") :
					string.Format(Application.Current.TryFindResource("ActivationSuccessful").ToString(), "SpinFire Insight");

			var caption = string.Format(Application.Current.TryFindResource("SpinFireActivation").ToString(), "SpinFire Insight");
			MessageBox.Show(msg, caption, MessageBoxButton.OK, MessageBoxImage.Information);
		}

		/// <summary>
		/// An empty path from the picker, which the check treats as the user cancelling, returns
		/// without touching the license.
		/// </summary>
		public void ReadLicenseFile()
		{
			var path = FileFolderPicker.OpenFile("License.al", filter: FileFiltersUtilities.LicenseFilter);
			if (string.IsNullOrEmpty(path))
			{
				return;
			}

            int errorCode;
            LicenseStatus licenseStatus = LicenseHelper.Instance.ReadLicenseFile(path, out errorCode);

			// Published before checking the result, so the view is refreshed even when the file is
			// rejected.
			eventAggregator.PublishOnUIThread(new LicenseStatusChangedMessage());

			if (licenseStatus != LicenseStatus.Valid)
            {
				var caption = Application.Current.TryFindResource("SpinFireActivation").ToString();
				if (licenseStatus == LicenseStatus.ServerNotReady)
				{
					var vm = new LicenseServerStatusViewModel(null, null, null) {DisplayName = caption};
					windowManager.ShowDialog(vm);
					return;
				}

                var statusDescription = LicenseUtilities.GetStatusDescription(licenseStatus, errorCode.ToString());
                // When the status has no description, the generic InvalidLicenseFile text is shown
                // instead.
                if (string.IsNullOrEmpty(statusDescription))
                {
                    statusDescription = Application.Current.TryFindResource("InvalidLicenseFile").ToString();
                }
                MessageBox.Show(statusDescription, caption, MessageBoxButton.OK, MessageBoxImage.Error);
				return;
            }

			OnActivationSuccessful();
		}

		/// <summary>
		/// Re-reading the status picks up resource strings in the new language, such as the license
		/// type and the never-expires text.
		/// </summary>
		public void Handle(UpdateLanguageMessage message)
		{
			UpdateLicenseStatus();
		}

		/// <summary>
		/// Subscribes first, then sets every text field to empty and the server fields from saved
		/// settings, then fills the display. The empty seat ID keeps ActivateOnlineEnabled from
		/// reading a null string before a seat ID is loaded.
		/// </summary>
		public ActivationViewModel(IWindowManager windowManager, IEventAggregator events)
		{
			this.windowManager = windowManager;
			this.eventAggregator = events;
			eventAggregator.Subscribe(this);
			seatId = string.Empty;
			computerID = string.Empty;
			licenseTypeString = string.Empty;
			licenseLevelString = string.Empty;
			licensedTo = string.Empty;
			licenseExpires = string.Empty;
			maintenanceExpires = string.Empty;
			serverName = Settings.Default.ServerName;
			serverPort = Settings.Default.ServerPort;
			serverId = Settings.Default.ServerId;
			UpdateLicenseStatus();

            // The busy indicator is bound to the private aggregator, so it shows only the tasks
            // this view model starts.
            localEventAggregator = new EventAggregator();
		    internalBusyIndicatorViewModel = new BusyIndicatorViewModel(localEventAggregator, true);
		}
	}
}
