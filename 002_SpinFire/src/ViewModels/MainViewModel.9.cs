using Caliburn.Micro;
using SpinFire.Common.Properties;
using SpinFire.Common.Utilities;
using SpinFire.Home.ViewModels;
using SpinFire.Library.ViewModels;
using SpinFire.License;
using SpinFire.Scripting.ViewModels;
using SpinFire.UI.Options.ViewModels;
using SpinFire.ViewModels.Scripting;
using SpinFire.Workspace.ViewModels;
using System.Windows;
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
        /// The window shows the loaded file's name before the product title, or the product title
        /// alone when no file is loaded.
        /// </summary>
        private void UpdateWindowTitle()
        {
            DisplayName = string.IsNullOrEmpty(loadedFile) ? productTitle : $"{System.IO.Path.GetFileName(loadedFile)} - {productTitle}";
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

        public Visibility QuickAccessToolBarPanelVisibility
        {
            get => quickAccessToolBarPanelVisibility;
            set { quickAccessToolBarPanelVisibility = value; NotifyOfPropertyChange(() => QuickAccessToolBarPanelVisibility); }
        }
    }
}
