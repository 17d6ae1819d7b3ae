/*
 * Builds and wires the main window's view model. The constructor reads command-line options and
 * checks the reader licence, then subscribes to the event aggregator. It creates the child view
 * models in dependency order: scripting, home, library, settings, workspace and toolbars. It then
 * hooks application activation and a throttled F11 stream, and finishes by logging out of Centro
 * and sending a start telemetry event. The remaining members repair recent-file project names,
 * dispose, and react to inactivity, visualize changes and the home script dialog.
 */
using Caliburn.Micro;
using CommandLine;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Quartz;
using SpinFire.Commandline;
using SpinFire.Common;
using SpinFire.Common.Interfaces;
using SpinFire.Common.MinimizableWindow;
using SpinFire.Common.Managers;
using SpinFire.Common.Messages;
using SpinFire.Common.Models;
using SpinFire.Common.Properties;
using SpinFire.Common.Utilities;
using SpinFire.EventArguments;
using SpinFire.Centro.Managers;
using SpinFire.Controls;
using SpinFire.Controls.BusyIndicator;
using SpinFire.Controls.FileFolderPicker;
using SpinFire.Controls.Utilities;
using SpinFire.Graphics.Models.Options;
using SpinFire.Graphics.Utilities;
using SpinFire.Home.Interfaces;
using SpinFire.Home.Messages;
using SpinFire.Home.ViewModels;
using SpinFire.IO.Data;
using SpinFire.IO.Managers;
using SpinFire.Library.ViewModels;
using SpinFire.License;
using SpinFire.Managers;
using SpinFire.Messages;
using SpinFire.Scripting.Interfaces;
using SpinFire.Scripting.Messages;
using SpinFire.Scripting.Managers;
using SpinFire.Scripting.ViewModels;
using SpinFire.UI.Graphics.Messages;
using SpinFire.UI.Graphics.Models;
using SpinFire.UI.Graphics.ViewModels;
using SpinFire.UI.Options.ViewModels;
using SpinFire.Utilities;
using SpinFire.ViewModels.QuickAccessToolBar;
using SpinFire.ViewModels.Scripting;
using SpinFire.Workspace.Messages;
using SpinFire.Workspace.Managers;
using SpinFire.Workspace.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Reactive.Linq;
using System.Diagnostics;
using System.Windows;
using System.Windows.Forms;
using System.Xml.Xsl;
using System.Linq;
using Application = System.Windows.Application;
using Color = System.Windows.Media.Color;
using Control = System.Windows.Controls.Control;
using Image = System.Windows.Controls.Image;
using MessageBox = SpinFire.Controls.MessageBox.MessageBox;
using Point = System.Windows.Point;
using Window = System.Windows.Window;
using SpinFire.Graphics.Managers;
using SpinFire.Scripting;

namespace SpinFire.ViewModels
{
    #region Usings

    #endregion

    #region Code
    [Export]
    public partial class MainViewModel : Caliburn.Micro.Screen, IMainWindow, System.IDisposable,
        IHandle<LicenseStatusChangedMessage>,
                                    IHandle<QuickAccessToolBarPanelMessage>,
                                    IHandle<OpenedFileMessage>,
                                    IHandle<WorkspaceMessage>,
                                    IHandle<LibraryMessage>,
                                    IHandle<ClosedActiveDocumentMessage>,
                                    IHandle<SettingsPageMessage>,
                                    IHandle<FrequencyUpdateChangedMessage>,
                                    IHandle<RefreshSettingsMessage>,
                                    IHandle<SelectedDocumentMessage>,
                                    IHandle<UpdateLanguageMessage>,
                                    IHandle<UpdateThemeMessage>,
                                    IHandle<KeyboardMessage>,
                                    IHandle<ActivatedDocumentMessage>,
                                    IHandle<SpinFire.Home.Messages.RecentFileUpdatedMessage>,
                                    IHandle<ProcessExitedMessage>,
                                    IHandle<AddDocumentsMessage>,
                                    IHandle<UpdateShatteredMessage>,
                                    IHandle<ToggleOnlyGraphicsToolBarMessage>,
                                    IHandle<ShowFileExistsDialogMessage>,
                                    IHandle<ExitMessage>,
                                    IHandle<CheckConnectionMessage>,
                                    IHandle<ActivateMainWindowMessage>,
                                    IHandle<SetPanelVisibilityMessage>,
                                    IHandle<UpdatePanelVisibilityMessage>, 
                                    IHandle<IdleDetectionMessage>,
                                    IHandle<ViewerActivatedMessage>,
                                    IHandle<RecentCentroFileOptionsMessage>,
                                    IHandle<OpenLoginMessage>,
                                    IHandle<HomeScriptRunMessage>,
                                    IHandle<ScriptAddedMessage>,
                                    IHandle<ScriptRemovedMessage>,
                                    IHandle<ClearScriptsMessage>,
                                    IHandle<LoadWithPresetMessage>,
                                    IHandle<ReloadSettingsAfterLoadMessage>
    {
        #region Methods
        // Walks the recent files and gives each entry that has a part key but no project name a
        // project name derived from its file path by LibraryViewModel. It needs both HomeViewModel
        // and LibraryViewModel to exist, which is why the constructor calls it only near its end.
        public void CheckProjectNames()
        {
            var needToUpdate = false;
            foreach (var item in HomeViewModel.RecentFiles)
            {
                // True for the entries that need repair: an empty or null project name combined
                // with a non-empty part key. For example, an entry with part key "k" and a null
                // project name is updated, while an entry with both set is left alone.
                var isCorrectRecentFile = string.IsNullOrEmpty(item.CentroResourceProjectName) && !string.IsNullOrEmpty(item.CentroPartKey);
                if (isCorrectRecentFile)
                {
                    item.UpdateCentroResourceProjectName(LibraryViewModel.GetProjectNameFromPath(item.FileName));
                    needToUpdate = true;
                }
            }

            // One RecentFileUpdatedMessage covers any number of repaired entries. Nothing is sent
            // when the list is empty or no entry changed.
            if (needToUpdate)
            {
                HomeViewModel.Handle(new SpinFire.Home.Messages.RecentFileUpdatedMessage());
            }
        }

        // Standard dispose pattern: SuppressFinalize stops the finalizer from running
        // Dispose(false) after an explicit dispose has already cleaned up.
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        // MEF entry point: it supplies default telemetry-disclaimer and message-box managers and
        // always reads the command-line arguments. The other overload lets callers inject these
        // managers and skip argument parsing.
        [ImportingConstructor]
        public MainViewModel(ICustomMainWindowManager windowManager, IEventAggregator events)
            : this(windowManager, new TelemetryDisclaimerManager(), new MessageBoxManager(), events, true) { }

        public MainViewModel(ICustomMainWindowManager windowManager, ITelemetryDisclaimerManager telemetryDisclaimerManager, IMessageBoxManager messageBoxManager, IEventAggregator events, bool readCommandLineArguments)
        {
            InitializeStaticComponents();
            
            // The inactivity timer starts disabled. On timeout it runs OnInactivity synchronously
            // and returns an already completed task to satisfy the async callback shape.
            _inactivityTimerManager = new InactivityTimerManager(events, isDisabled: true, onTimedOutAction: () => { OnInactivity(); return System.Threading.Tasks.Task.CompletedTask; });
            this._windowManager = windowManager;
            this._messageBoxManager = messageBoxManager;
            this._telemetryDisclaimerManager = telemetryDisclaimerManager;
            // Stays null when arguments are not read. Every later use goes through ?., so
            // ReaderMode falls back to false and the file paths and preset fall back to null.
            AllOptions allOptions = null;
            if (readCommandLineArguments)
            {
                allOptions = ReadCommandLineArguments();
            }

            // Any licence status other than ValidGood appends the Evaluation resource to the
            // window title, marshalled onto the UI thread.
            if (WorkspaceManager.IsReaderLicenseValid(true, allOptions?.ReaderMode ?? false, out bool isOffline) != SpinFire.License.LicenseStatus.ValidGood)
            {
                Execute.OnUIThread(() => this.WindowTitle.Append(Application.Current.TryFindResource("Evaluation"))); //evaluation mode reader
            }

            // The licence just read gives its type at once, so the licence gates hold before a file opens.
            SetLicenseStatus();

            // Subscribing registers this instance for every IHandle<> message type it implements.
            // From here on, published messages can reach it even though the child view models are
            // not built yet.
            this._eventAggregator = events;
            this._eventAggregator.Subscribe(this);

            this.windowTitle = string.Empty;
            // Derived from the current WindowState: Maximized maps to FullScreen, and any other
            // state maps to Normal.
            this.maximizedScreenMode = this.WindowState == WindowState.Maximized
                ? SpinFire.Common.Utilities.ApplicationProperties.ScreenMode.FullScreen
                : SpinFire.Common.Utilities.ApplicationProperties.ScreenMode.Normal;
            this.windowState = this.WindowState;

            SpinFire.Common.Utilities.StampUtilities.CheckStampsSettings();

            // One script context manager is shared by the Python console and the home scripting
            // view model. The cast requires the injected window manager to also implement
            // IScriptWindowManager; otherwise it throws InvalidCastException.
            var mainScriptContextManager = new MainScriptContextManager((IScriptWindowManager)windowManager);
            #region MinimizableWindowsHandler Init

            _minimizableWindowsHandler = new MinimizableWindowsHandler();

            #endregion
            #region PythonNETScriptingViewModel

            this.PythonNETConsoleContainerViewModel = new PythonNETConsoleContainerViewModel(events, windowManager, mainScriptContextManager);

            #endregion

            #region HomeScriptingViewModel Init

            this.HomeScriptingViewModel = new HomeScriptingViewModel(windowManager, events, mainScriptContextManager);

            #endregion
            #region HomeViewModel Init

            // HomeScriptingViewModel must already exist, because it is passed in here together
            // with this view model.
            this.HomeViewModel = new HomeViewModel(
                events,
                this.HomeScriptingViewModel,
                this);

            #endregion

            #region LibraryViewModel Init


            // The workspace is passed as a lambda because WorkspaceViewModel is created later. The
            // lambda reads the property at call time, so a call made before the workspace is
            // assigned would see null.
            this.LibraryViewModel = new LibraryViewModel(
                windowManager,
                events,
                GetWorkspaceVm: () => this.WorkspaceViewModel);


            #endregion

            #region SettingsViewModel Init

            this.SettingsViewModel = new SettingsViewModel(windowManager, events);

            #endregion

            #region WorkspaceViewModel Init
            // Built after SettingsViewModel, which it takes as an argument. The busy-indicator
            // manager is likewise passed as a lambda so it is read only when needed. Both toolbars
            // below take the workspace, so they must follow it.
            this.WorkspaceViewModel = new WorkspaceViewModel(
                windowManager, 
                events,
                this.SettingsViewModel,
                filePathPaths: allOptions?.FilePaths.ToList(),
                getBusyIndicatorManager: () => BusyIndicatorManager,
                loadDefaultSceneAtStart: true,
                startupPreset: allOptions?.Preset);
            quickAccessToolBarViewModel = new QuickAccessToolBarViewModel(windowManager, events, this.WorkspaceViewModel);
            MainToolBarPanelViewModel = new MainToolBarPanelViewModel(events, this.WorkspaceViewModel);
            #endregion
            #region Other Inits

            // Caliburn's ConductWith ties the workspace's activation, deactivation and closing to
            // this screen's lifecycle.
            Caliburn.Micro.ScreenExtensions.ConductWith(this.WorkspaceViewModel, this);

            HomeTabItemSelected = true;
            #region Debug Mode Start

            QuickAccessToolBarPanelVisibility = Visibility.Visible;

            SetProductTitle(Common.Utilities.ApplicationProperties.GetProductTitle(WorkspaceManager.IsReaderLicenseValid(), true));
            SetLoadedFile(string.Empty);
            // delete packing 3d containers file if it exists
            SpinFire.Common.Utilities.Packing3DContainerUtilities.DeletePacking3DContainersFile();
            #endregion

            // Ensures the window does not start minimized.
            if (this.WindowState == WindowState.Minimized)
            {
                this.WindowState = WindowState.Normal;
            }

            BusyIndicatorViewModel = new Common.ViewModels.BusyIndicatorViewModel(this._eventAggregator, true);

            scheduler = new Utilities.Scheduler(this._eventAggregator);

            LoadSceneTreeItemDefaultIcons(); 
            #endregion
            SpinFire.Common.Utilities.FileAssociator.InitializeFirstStart();

            // Turns F11Pressed into an observable and throttles it by LoadFileDelayTime
            // milliseconds, so only the last press in a burst reaches OnF11Pressed, on the UI
            // thread. For example, with a 300 ms delay, presses at 0 and 200 ms give a single call
            // at about 500 ms. Keeping the subscription in _f11Disposable allows it to be released
            // later.
            _f11Disposable = Observable
                .FromEventPattern<F11EventArgs>(
                    x => F11Pressed += x, 
                    x => F11Pressed -= x)
                .Select(x => x.EventArgs)
                .Throttle(TimeSpan.FromMilliseconds(LoadFileDelayTime))
                .ObserveOnUIThread()
                .Subscribe(OnF11Pressed);
            // These are events on the application object, so they hold references to this view
            // model for as long as the handlers stay attached.
            Application.Current.Activated+=ApplicationCurrentOnActivated;
            Application.Current.Deactivated += ApplicationCurrentOnDeactivated;

            SpinFire.Common.Utilities.ApplicationProperties.TransferRegistryValuesIfRequired();

            SetRecentOpenInitialValue();
            CheckProjectNames();
            // The CentroManager is disposed when the block ends. Logout runs only if the manager
            // reported no initialization error, and it clears the logged-in user and login status.
            using (var q = new Centro.Managers.CentroManager())
            {
                if (q.InitializationErrorData.IsEmpty)
                {
                    q.Logout(out var message, out var error, true);
                    this.LoggedUserName = null;
                    _loginStatus = false;
                    if (message != null)
                    {
                        // The returned message is first treated as a resource key; if no resource
                        // matches, the raw text is shown instead.
                        var errorMessage = Application.Current.TryFindResource(message)?.ToString() ?? message;
                        var caption = Application.Current.TryFindResource("Error").ToString();
                        MessageBox.Show(errorMessage, caption, MessageBoxButton.OK, MessageBoxImage.Error, error, true);
                    }
                }

                // Records the start event with whether telemetry is enabled, then flushes so it is
                // sent immediately. This runs whether or not the Centro initialization succeeded.
                TelemetryManager.TrackEvent(
                    TelemetryManager.SpinFireStart,
                    string.Empty,
                    new Dictionary<string, string> { { TelemetryManager.TelemetryActivated, TelemetryManager.Enabled.ToString() } },
                    null,
                    true
                );
                TelemetryManager.Flush();
            }
        }

        // Finalizer path: Dispose(false) runs only if Dispose() was never called, because
        // Dispose() suppresses finalization.
        ~MainViewModel() => this.Dispose(false);

        // Restores IsVisualize from previousVisualizeState, then refreshes the Centro resources,
        // the product title and the window title. Only after that does it tell subscribers that
        // the visualize login changed.
        private void OnVisualizeChanged()
        {
            ApplicationProperties.IsVisualize = previousVisualizeState;
            ApplicationProperties.UpdateCentroResources();
            SetProductTitle(Common.Utilities.ApplicationProperties.GetProductTitle(WorkspaceManager.IsReaderLicenseValid(), true));
            UpdateWindowTitle();

            _eventAggregator.PublishOnUIThread(new VisualizeLoginChangedMessage());
        }

        // Invoked by the inactivity timer. It asks every subscriber to close all documents,
        // flagged as a licence timeout.
        private void OnInactivity()
        {

            _eventAggregator.PublishOnUIThread(new CloseAllDocumentsMessage { LicenseTimedOut = true });
        }
        private void NotifySettingsDataLoaded()
        {
            // The executing assembly's name serves as the caption, and the text comes from the
            // ConfigurationDataLoaded resource.
            _messageBoxManager.Show(Application.Current.MainWindow, Application.Current.TryFindResource("ConfigurationDataLoaded").ToString(), System.Reflection.Assembly.GetExecutingAssembly().GetName().Name, MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }

        private void SetKeyboardFocusToViewer()
        {
            this.WorkspaceViewModel.SetKeyboardFocusToViewer();
        }

        private void OnIsTranslationsEditorOpenChanged(bool lang)
        {
            IsTranslationsEditorOpened = lang;
        }

        // Clearing the reference means ShowHomeScriptDialog, which dereferences this field, must
        // only run while a dialog is still active.
        private void OnHomeScriptDialogDeactivated(object sender, DeactivationEventArgs e)
        {
            homeScriptConsoleViewModel = null;
        }

        // Brings an existing home script dialog forward by restoring it if minimized and then
        // focusing it. The view must be a MinimizableWindow, or the cast throws.
        private void ShowHomeScriptDialog()
        {
            var scriptModalDialog = (MinimizableWindow)homeScriptConsoleViewModel.GetView();
            if (scriptModalDialog.IsMinimized)
            {
                scriptModalDialog.Restore();
            }
            scriptModalDialog.Focus();
        }

        // Method form of the property, so it can be handed out as a delegate.
        private WorkspaceViewModel CurrentWorkspaceViewModel() => WorkspaceViewModel;

        // Same as above, for the busy-indicator manager.
        private BusyIndicatorManager GetBusyIndicatorManager() => BusyIndicatorManager;
        #endregion
    }

    #endregion
}
