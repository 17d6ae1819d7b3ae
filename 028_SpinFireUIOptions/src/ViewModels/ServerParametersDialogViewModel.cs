/*
 * Edits license-server name, ID and port in a dialog, keeping the starting values so edits can be
 * compared against them. Each setter records that something changed and refreshes the enabled
 * state of the Test and Clear commands. TestConnectionToServer queries the server under a busy
 * indicator and shows either a server status window or an error box. Ok asks for confirmation
 * while edits are flagged, then closes the dialog with a true result.
 */
using Caliburn.Micro;
using SpinFire.Common;
using System;
using MessageBoxResult = System.Windows.MessageBoxResult;
using WPF = System.Windows;
using System.Windows;
using System.Windows.Controls;
using SpinFire.Common.ViewModels;
using SpinFire.License;
using SpinFire.Common.Utilities;

namespace SpinFire.UI.Options.ViewModels
{
  using System.Collections.Generic;

  using SpinFire.Controls.MessageBox;

	public class ServerParametersDialogViewModel : Screen
	{
    private readonly IWindowManager _windowManager;

    private readonly EventAggregator _eventAggregator;

    /// <summary>
    /// The values given to the constructor; HasPendingChanges compares the edited fields against
    /// these.
    /// </summary>
    private readonly string _serverName;
    private readonly string _serverPort;
    private readonly string _serverId;

    private string _serverNameEdit;

    private string _serverPortEdit;

    private string _serverIdEdit;

    /// <summary>
    /// Set by any setter and cleared by Clear or by a test that returns LicenseStatus.None; Ok uses
    /// it to decide whether to ask before closing.
    /// </summary>
    private bool _hasPendingChanges;

    private readonly BusyIndicatorViewModel _busyIndicatorViewModel;
    public BusyIndicatorViewModel InternalBusyIndicatorViewModel => _busyIndicatorViewModel;

    public string ServerName
    {
      get
      {
        return _serverNameEdit;
      }
      set
      { 
        _serverNameEdit = value;

        _hasPendingChanges = true;

        NotifyOfPropertyChange(() => ServerName);

        NotifyOfPropertyChange(() => TestConnectionToServerEnabled);
        NotifyOfPropertyChange(() => ClearServerParametersEnabled);
        NotifyOfPropertyChange(() => HasPendingChanges);
      }
    }

    public string ServerPort
    {
      get
      {
        return _serverPortEdit;
      }
      set
      {
        _serverPortEdit = value;

        _hasPendingChanges = true;

        NotifyOfPropertyChange(() => ServerPort);

        NotifyOfPropertyChange(() => ClearServerParametersEnabled);
        NotifyOfPropertyChange(() => HasPendingChanges);
      }
    }

    public string ServerId
    {
      get
      {
        return _serverIdEdit;
      }
      set
      {
        _serverIdEdit = value;

        _hasPendingChanges = true;

        NotifyOfPropertyChange(() => ServerId);

        NotifyOfPropertyChange(() => TestConnectionToServerEnabled);
        NotifyOfPropertyChange(() => ClearServerParametersEnabled);
        NotifyOfPropertyChange(() => HasPendingChanges);
      }
    }

    /// <summary>
    /// Needs a non-empty name and an ID of at least 8 characters, so an ID of "1234567" keeps the
    /// Test command disabled; a null name or ID makes this throw.
    /// </summary>
    public bool TestConnectionToServerEnabled => _serverNameEdit.Length >= 1 && _serverIdEdit.Length >= 8;

    public bool ClearServerParametersEnabled => !string.IsNullOrWhiteSpace(ServerName) || !string.IsNullOrWhiteSpace(ServerId) || !string.IsNullOrWhiteSpace(ServerPort);

    public bool HasPendingChanges => ServerName != _serverName || ServerId != _serverId || ServerPort != _serverPort;

    public async void TestConnectionToServer()
    {
      string description = Application.Current.TryFindResource("TestConnectionToServer").ToString();

      var licenseStatus = LicenseStatus.None;
      List<FloatingLicenseUserItem> licenseInformationList = null;
      var floatingAvailableLicenses = 0;
      var floatingTotalLicenses = 0;
      var floatingStatus = 0;

      // The out values are caught in locals by the lambda, so they can be read once the await
      // returns.
      await TaskUtilities.ExecuteWithBusyIndicatorAsync(_eventAggregator, () =>
      {
        licenseStatus = LicenseManager.GetServerStatus(_serverNameEdit, _serverIdEdit, _serverPortEdit,
                                             out floatingAvailableLicenses,
                                             out floatingTotalLicenses,
                                             out licenseInformationList,
                                             out floatingStatus);
      },
        description + "...");

      if (licenseStatus == LicenseStatus.None || licenseStatus == LicenseStatus.NoLicenseAvailable)
      {
        // Both a reachable server and one with no free license open the status window, listing who
        // holds floating licenses.
        var viewModel = new LicenseServerStatusViewModel(licenseInformationList, floatingAvailableLicenses, floatingTotalLicenses, _serverNameEdit, _serverIdEdit, _serverPortEdit) { DisplayName = description };

        var settings = new Dictionary<string, object>
			{
				{ @"Owner", GetView() },
			};

        _windowManager.ShowWindow(viewModel, null, settings);
      }
      else
      {
        const MessageBoxImage icon = MessageBoxImage.Hand;
        // The floating status code is appended only when it is nonzero.
        MessageBox.Show(LicenseUtilities.GetStatusDescription(licenseStatus, (floatingStatus != 0 ? floatingStatus.ToString() : null)), description, MessageBoxButton.OK, icon, null, false);
      }

      if (licenseStatus == LicenseStatus.None)
      {
        // A passing test clears the flag, so Ok closes without asking.
        _hasPendingChanges = false;
      }
    }

    public void Clear()
    {
      ServerName = String.Empty;
      ServerId = String.Empty;
      ServerPort = String.Empty;

      // The setters above set the flag, so it is cleared afterwards; HasPendingChanges can still
      // be true if the starting values were not empty.
      _hasPendingChanges = false;
    }

    public void Ok()
    {
      if (_hasPendingChanges)
      {
        var dialogTitle = Application.Current.TryFindResource("ConfirmSaveServerParametersTitle").ToString();
        var messageBoxText = Application.Current.TryFindResource("ConfirmSaveServerParametersMessage").ToString();

        var confirmResult = MessageBox.Show(messageBoxText, dialogTitle, MessageBoxButton.YesNo, MessageBoxImage.Question, null, false);

        if (confirmResult != WPF.MessageBoxResult.Yes)
        {
          // Any answer but Yes leaves the dialog open.
          return;
        }
      }

      TryClose(true);
    }
    
    public ServerParametersDialogViewModel(string serverName, string serverId, string serverPort, IWindowManager windowManager)
    {
      // A private aggregator is shared only with the busy indicator, so it reacts only to this
      // dialog's own test call.
      _eventAggregator = new EventAggregator();

      _windowManager = windowManager;

      _serverNameEdit = serverName;
      _serverPortEdit = serverPort;
      _serverIdEdit = serverId;

      _serverName = _serverNameEdit;
      _serverPort = _serverPortEdit;
      _serverId   = _serverIdEdit;

      _hasPendingChanges = false;

      _busyIndicatorViewModel = new BusyIndicatorViewModel(_eventAggregator, true);
    }
  }
}
