using AutoUpdater;
using Caliburn.Micro;
using SpinFire.Common.Messages;
using SpinFire.Common.Messages.Scripting;
using SpinFire.Common.MinimizableWindow;
using SpinFire.Common.Properties;
using SpinFire.Common.Utilities;
using SpinFire.Home.ViewModels;
using SpinFire.Library.ViewModels;
using SpinFire.License;
using SpinFire.Scripting.ViewModels;
using SpinFire.UI.Options.ViewModels;
using SpinFire.ViewModels.Scripting;
using SpinFire.Graphics.Utilities;
using SpinFire.ViewModels.QuickAccessToolBar;
using SpinFire.Workspace.Messages;
using SpinFire.Workspace.ViewModels;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using SpinFire.Controls.BusyIndicator;
using ScreenMode = SpinFire.Common.Utilities.ApplicationProperties.ScreenMode;

namespace SpinFire.ViewModels
{
    /// <summary>
    /// The main window's state that the other pieces read and set: its child view models, the
    /// selected tab, the connection and login, and the panels.
    /// </summary>
    public partial class MainViewModel
    {
        private bool? isConnected;
        private bool previousVisualizeState;
        private bool homeTabItemSelected;
        private bool libraryTabItemSelected;
        private bool workspaceTabItemSelected;
        private bool settingsTabItemSelected;
        private bool homePageActive;
        private bool isCheckingConnection;
        private bool isCoordinate;
        private bool is3DDocumentActivated;
        private bool isTranslationsEditorOpened;
        private bool isConsoleVisible;
        private bool isOutputVisible;
        private bool isErrorsAndWarningsListVisible;
        private string loggedUserName;
        private string serverErrorMessage;
        private string loadedFile;
        private string productTitle;
        private Visibility quickAccessToolBarPanelVisibility;
        private HomeScriptConsoleViewModel homeScriptConsoleViewModel;
        private QuickAccessToolBarViewModel quickAccessToolBarViewModel;
        private MinimizableWindowsHandler _minimizableWindowsHandler;
        private Updater _updater;
        private System.Timers.Timer _scriptExecutionCountDownTimer;
        private string _importSettingsLoadedFile;
        private string _exportSettingsLoadedFile;
        private string windowTitle;
        private bool activeDocumentHasUnsavedChanges;
        private WindowState windowState = Settings.Default.WindowState;
        private License.LicenseType licenseType;

        /// <summary>
        /// F11 presses closer together than this (milliseconds) count as one.
        /// </summary>
        private const int LoadFileDelayTime = 300;

        public HomeViewModel HomeViewModel { get; private set; }

        public LibraryViewModel LibraryViewModel { get; private set; }

        public SettingsViewModel SettingsViewModel { get; private set; }

        public WorkspaceViewModel WorkspaceViewModel { get; private set; }

        public HomeScriptingViewModel HomeScriptingViewModel { get; private set; }

        public PythonNETConsoleContainerViewModel PythonNETConsoleContainerViewModel { get; private set; }

        public Common.ViewModels.BusyIndicatorViewModel BusyIndicatorViewModel { get; private set; }

        public BusyIndicatorManager BusyIndicatorManager { get; private set; }

        public bool ShutdownInProgress { get; set; }

        public bool ForceClose { get; set; }

        public bool IsLicensed => ProductState.IsLicensed;

        public bool IsLicensedHasActiveDocument => IsLicensed && WorkspaceViewModel?.WorkspaceInfoViewModel.HasActiveDocument == true;

        public bool SettingsDifferFromDefaults => SettingsExtensions.CheckAllSettingsDifferFromDefaults();

        public ScreenMode ScreenMode
        {
            get => ApplicationProperties.CurrentScreenMode;
            set
            {
                ApplicationProperties.CurrentScreenMode = value;
                NotifyOfPropertyChange(() => ScreenMode);
                MainToolBarPanelViewModel?.UpdateScreenMode(value);
                foreach (var viewer in WorkspaceViewModel?.Items.OfType<ViewerViewModel>() ?? Enumerable.Empty<ViewerViewModel>())
                    _ = viewer.UpdateScreenMode(value);
            }
        }

        public bool IsConnected
        {
            get => isConnected == true;
            set
            {
                isConnected = value;
                NotifyOfPropertyChange(() => IsConnected);
            }
        }

        /// <summary>
        /// A change is applied to the application's resources and titles (OnVisualizeChanged).
        /// </summary>
        public bool IsVisualize
        {
            get => previousVisualizeState;
            set
            {
                if (previousVisualizeState == value)
                {
                    return;
                }

                previousVisualizeState = value;
                OnVisualizeChanged();
                NotifyOfPropertyChange(() => IsVisualize);
            }
        }

        public bool IsCheckingConnection
        {
            get => isCheckingConnection;
            set { isCheckingConnection = value; NotifyOfPropertyChange(() => IsCheckingConnection); }
        }

        public string LoggedUserName
        {
            get => loggedUserName;
            set { loggedUserName = value; NotifyOfPropertyChange(() => LoggedUserName); }
        }

        public string ServerErrorMessage
        {
            get => serverErrorMessage;
            set { serverErrorMessage = value; NotifyOfPropertyChange(() => ServerErrorMessage); }
        }

        public bool IsCoordinate
        {
            get => isCoordinate;
            set { isCoordinate = value; NotifyOfPropertyChange(() => IsCoordinate); }
        }

        public bool Is3DDocumentActivated
        {
            get => is3DDocumentActivated;
            set { is3DDocumentActivated = value; NotifyOfPropertyChange(() => Is3DDocumentActivated); }
        }

        public bool IsTranslationsEditorOpened
        {
            get => isTranslationsEditorOpened;
            set { isTranslationsEditorOpened = value; NotifyOfPropertyChange(() => IsTranslationsEditorOpened); }
        }

        public bool HomeTabItemSelected
        {
            get => homeTabItemSelected;
            set { homeTabItemSelected = value; NotifyOfPropertyChange(() => HomeTabItemSelected); }
        }

        public bool LibraryTabItemSelected
        {
            get => libraryTabItemSelected;
            set { libraryTabItemSelected = value; NotifyOfPropertyChange(() => LibraryTabItemSelected); }
        }

        public bool WorkspaceTabItemSelected
        {
            get => workspaceTabItemSelected;
            set { workspaceTabItemSelected = value; NotifyOfPropertyChange(() => WorkspaceTabItemSelected); }
        }

        public bool SettingsTabItemSelected
        {
            get => settingsTabItemSelected;
            set { settingsTabItemSelected = value; NotifyOfPropertyChange(() => SettingsTabItemSelected); }
        }

        public bool HomePageActive
        {
            get => homePageActive;
            set { homePageActive = value; NotifyOfPropertyChange(() => HomePageActive); }
        }

        public bool IsConsoleVisible
        {
            get => isConsoleVisible;
            set { isConsoleVisible = value; NotifyOfPropertyChange(() => IsConsoleVisible); }
        }

        public bool IsOutputVisible
        {
            get => isOutputVisible;
            set { isOutputVisible = value; NotifyOfPropertyChange(() => IsOutputVisible); }
        }

        public bool IsErrorsAndWarningsListVisible
        {
            get => isErrorsAndWarningsListVisible;
            set { isErrorsAndWarningsListVisible = value; NotifyOfPropertyChange(() => IsErrorsAndWarningsListVisible); }
        }

        /// <summary>
        /// Text the start adds to the title (the evaluation marker in reader mode).
        /// </summary>
        private StringBuilder WindowTitle { get; } = new StringBuilder();

        public WindowState WindowState
        {
            get => windowState;
            set { windowState = value; NotifyOfPropertyChange(() => WindowState); }
        }

        public bool IsCentroDocument => !string.IsNullOrEmpty((WorkspaceViewModel?.ActiveItem as ViewerViewModel)?.ResourceVersionKey);

        public bool IsSfDocument => string.Equals(System.IO.Path.GetExtension(_activeDocumentPath), PellenixImportExportUtilities.Pellenix3DFileExtension, System.StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Whether the active document is an assembly whose parts lie in separate files.
        /// </summary>
        public bool IsShatteredAssembly { get; private set; }

        public bool WorkspaceContentExists => WorkspaceViewModel?.Items.Count > 0;

        /// <summary>
        /// Export to another CAD format needs a licence and a document.
        /// </summary>
        public bool CAD2CADEnabled => IsLicensedHasActiveDocument;

        public bool CheckForUpdatesEnabled => ApplicationSettings.Default.FrequencyOfUpdates != "Never";

        public Visibility MainNavigationTabsVisibility => ApplicationSettings.Default.ShowMainNavigationTabs ? Visibility.Visible : Visibility.Collapsed;

        public Brush LicenseStatusBrush => IsLicensed ? Brushes.Green : Brushes.Red;

        /// <summary>
        /// Only a floating licence is borrowed from or returned to its server.
        /// </summary>
        public bool BorrowLicenseEnabled => IsLicensed && licenseType == License.LicenseType.Floating;

        public bool ReturnLicenseEnabled => ISCommon.IsFloatingLicenseInUse;

        public bool BorrowOrReturnEnabled => BorrowLicenseEnabled || ReturnLicenseEnabled;

        private void SetLicenseStatus()
        {
            licenseType = ISCommon.LicenseType;
        }

        private void NotifyWorkspaceContentExists()
        {
            NotifyOfPropertyChange(() => WorkspaceContentExists);
        }

        /// <summary>
        /// The unsaved-changes mark of the active document is asked of its viewer.
        /// </summary>
        private async Task RefreshActiveDocumentStateAsync()
        {
            var viewer = WorkspaceViewModel?.ActiveItem as ViewerViewModel;
            activeDocumentHasUnsavedChanges = viewer != null && await viewer.HasUnsavedChanges();
            UpdateWindowTitle();
        }

        /// <summary>
        /// Opening a file of the Centro server connects to it when no connection is up.
        /// </summary>
        private void ConnectToCONNECTServer(string centroResourceVersionKey, bool isConnected)
        {
            if (!string.IsNullOrEmpty(centroResourceVersionKey) && !isConnected)
            {
                CheckConnection();
            }
        }

        private void OnIsConnectedPublishMessage(bool isConnected)
        {
            SetHomeMenuRecentFiles(isConnected);
        }

        private void OnIsVisualizePublishMessage(bool isConnected)
        {
            if (isConnected)
            {
                _eventAggregator.PublishOnUIThread(new VisualizeLoginChangedMessage());
            }
        }

        /// <summary>
        /// A changed check frequency takes effect with a new updater, which reads it when made.
        /// </summary>
        private void UpdateAutoUpdateTimer()
        {
            _updater?.Dispose();
            _updater = new Updater(_eventAggregator);
        }

        /// <summary>
        /// Running scripts are stopped before the window closes.
        /// </summary>
        private Task<bool> HandleScriptsOnClosing()
        {
            _eventAggregator.PublishOnCurrentThread(new StopPythonNETScriptMessage());
            return Task.FromResult(true);
        }

        /// <summary>
        /// Every document is closed (each asks to save its changes); closing goes on only when all
        /// closed and none still saves.
        /// </summary>
        private async Task<bool> SaveChangedFilesOnClosing()
        {
            var closeResult = new CloseAllDocumentsMessage();
            await WorkspaceViewModel.Handle(closeResult);
            return closeResult.AllClosed && !closeResult.WaitSaving;
        }

        private static bool CheckIfSharedLinkAvailable(string resourceVersionKey, Centro.Managers.CentroManager centroManager, CancellationTokenSource cancelToken)
        {
            if (string.IsNullOrEmpty(resourceVersionKey))
            {
                return false;
            }

            var resourceVersion = centroManager.GetResourceVersion(resourceVersionKey, cancelToken).Result;
            return resourceVersion.IsSuccess && ResourceLinkUtilities.IsFileShareLinkSupported(resourceVersion.ReturnValue);
        }

        /// <summary>
        /// Stores the window's normal-state bounds and its state, which OnViewLoaded restores at the
        /// next start.
        /// </summary>
        private void SaveWindowLocationAndState()
        {
            if (_mainView == null)
            {
                return;
            }

            var restoreRect = _mainView.RestoreBounds;
            Settings.Default.Left = restoreRect.Left;
            Settings.Default.Top = restoreRect.Top;
            Settings.Default.Width = restoreRect.Width;
            Settings.Default.Height = restoreRect.Height;
            Settings.Default.WindowState = _mainView.WindowState;
            Settings.Default.Save();
        }

        /// <summary>
        /// The file shown in the workspace; the active-document flags follow it.
        /// </summary>
        private void SetLoadedFile(string filePath)
        {
            loadedFile = filePath;
            UpdateActiveDocumentProperties(filePath);
            UpdateWindowTitle();
        }

        private void SetProductTitle(string title)
        {
            productTitle = title;
            UpdateWindowTitle();
        }

        /// <summary>
        /// The window shows the loaded file's name (marked with * while it has unsaved changes)
        /// before the product title, or the product title alone when no file is loaded; the
        /// start's evaluation marker (WindowTitle) follows.
        /// </summary>
        private void UpdateWindowTitle()
        {
            DisplayName = (string.IsNullOrEmpty(loadedFile) ? productTitle : $"{(activeDocumentHasUnsavedChanges ? "*" : string.Empty)}{System.IO.Path.GetFileName(loadedFile)} - {productTitle}") + WindowTitle;
        }

        /// <summary>
        /// Refreshes the recent files' Centro state: whether each is in the current site and has
        /// a share link. Without a connection the flags are cleared.
        /// </summary>
        private void SetHomeMenuRecentFiles(bool isConnected)
        {
            ToggleRecentFilesStatus(isConnected);
            ToggleRecentFilesSharedLinks(isConnected);
        }

        private void SetHomeMenuRecentFiles()
        {
            SetHomeMenuRecentFiles(IsConnected);
        }

        /// <summary>
        /// One line in the program's log with the version and the machine it runs on, for support.
        /// </summary>
        private static void WriteSystemInformation()
        {
            LogUtilities.AppendErrorLogToFile($"SpinFire {ApplicationProperties.Version}, {System.Environment.OSVersion}, {(System.Environment.Is64BitProcess ? "64" : "32")} bit, {System.Environment.ProcessorCount} processors, CLR {System.Environment.Version}");
        }

        private void SetLoggedIn(bool isLoggedIn)
        {
            _loginStatus = isLoggedIn;
        }

        /// <summary>
        /// The quick access toolbar the main window shows above its tabs.
        /// </summary>
        public QuickAccessToolBarViewModel QuickAccessToolBarViewModel => quickAccessToolBarViewModel;

        /// <summary>
        /// The main toolbar panel the main window shows under the quick access toolbar.
        /// </summary>
        public MainToolBarPanelViewModel MainToolBarPanelViewModel { get; private set; }

        public Visibility QuickAccessToolBarPanelVisibility
        {
            get => quickAccessToolBarPanelVisibility;
            set { quickAccessToolBarPanelVisibility = value; NotifyOfPropertyChange(() => QuickAccessToolBarPanelVisibility); }
        }
    }
}
