/*
 * Routes the main window's commands and event-aggregator messages to the rest of the application.
 * Public action methods change the selected tab, open dialogs through the window manager, or
 * publish messages. The Handle overloads react to messages by re-raising property notifications,
 * forwarding work to the workspace and its viewers, or calling back into those action methods.
 * Some handlers feed into others: main toolbar messages are mapped by name onto quick access
 * toolbar messages, and a panel visibility change is persisted through the
 * UpdatePanelVisibilityMessage handler. License changes go through ProductState and come back as
 * LicenseStatusChangedMessage, which refreshes the title, license state and inactivity timer.
 * Saving to the cloud checks the part, writes a file into a temporary folder, uploads it, reports
 * the outcome and publishes SaveToCloudMessage, which this class also handles to show a share
 * link.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Caliburn.Micro;
using CommandLine;
using MahApps.Metro.Controls;
using SpinFire.Common;
using SpinFire.Common.Interfaces;
using SpinFire.Common.Messages;
using SpinFire.Common.MinimizableWindow;
using SpinFire.Common.Utilities;
using SpinFire.Controls.Utilities;
using SpinFire.Core;
using SpinFire.Graphics.Models.Import;
using SpinFire.Home.Interfaces;
using SpinFire.Home.Messages;
using SpinFire.License;
using SpinFire.UI.Graphics.Messages;
using SpinFire.UI.Graphics.Utilities;
using SpinFire.UI.Graphics.ViewModels;
using SpinFire.Common.ViewModels;
using SpinFire.Home.ViewModels;
using SpinFire.IO.Centro.Results;
using SpinFire.Library.ViewModels;
using SpinFire.Messages;
using SpinFire.Scripting.Messages;
using SpinFire.Scripting.ViewModels;
using SpinFire.ViewModels.Scripting;
using SpinFire.Workspace.Messages;
using SpinFire.Workspace.ViewModels;
using SpinFire.Services;

namespace SpinFire.ViewModels
{
	public partial class MainViewModel : Screen, IMainWindow, IDisposable,
		IHandle<UpdatePanelVisibilityMessage>,
		IHandle<QuickAccessToolBarPanelMessage>,
		IHandle<MainToolBarPanelMessage>,
		IHandle<ToggleOnlyGraphicsToolBarMessage>,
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
		IHandle<RecentFileUpdatedMessage>,
		IHandle<ProcessExitedMessage>,
		IHandle<AddDocumentsMessage>,
		IHandle<UpdateShatteredMessage>,
		IHandle<ShowFileExistsDialogMessage>,
		IHandle<ExitMessage>,
		IHandle<CheckConnectionMessage>,
		IHandle<ActivateMainWindowMessage>,
		IHandle<LicenseStatusChangedMessage>,
		IHandle<SetPanelVisibilityMessage>,
		IHandle<IdleDetectionMessage>,
		IHandle<ViewerActivatedMessage>,
		IHandle<RecentCentroFileOptionsMessage>,
		IHandle<OpenLoginMessage>,
		IHandle<LogoutMessage>,
		IHandle<HomeScriptRunMessage>,
		IHandle<ScriptAddedMessage>,
		IHandle<ScriptRemovedMessage>,
		IHandle<ClearScriptsMessage>,
		IHandle<LoadWithPresetMessage>,
		IHandle<ReloadSettingsAfterLoadMessage>,
		IHandle<SaveToCloudMessage>,
		IHandle<ShareLinkMessage>
	{
        /// <summary>
        /// Returns the license only after the user confirms, reports the outcome, then always tries
        /// to get a license again so the application does not stay in an unknown license state.
        /// </summary>
        public void ReturnLicense()
        {
            var caption = Application.Current.TryFindResource("ReturnLicense").ToString();

            var message = Application.Current.TryFindResource("ConfirmReturnLicenseMessage").ToString();

            // Any answer other than Yes leaves the license untouched and shows no further dialog.
            if (_messageBoxManager.Show(message, caption, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                // sentinelStatus is filled alongside the overall status and is used only to build
                // the error text.
                var status = ProductState.ReturnLicense(out var sentinelStatus);
                if (status == LicenseStatus.Success)
                {
                    caption = Application.Current.TryFindResource("Success").ToString();
                    message = Application.Current.TryFindResource("ReturnLicenseSuccessMessage").ToString();
                    _messageBoxManager.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }
                else
                {
                    caption = Application.Current.TryFindResource("ReturnLicenseErrorTitle").ToString();
                    // A license server problem gets its own status dialog instead of a plain
                    // message box.
                    if (status == LicenseStatus.LicenseServerStatus)
                    {
                        var vm = new LicenseServerStatusViewModel() { DisplayName = caption };
                        _windowManager.ShowDialog(vm);
                    }
                    else
                    {
                        // A sentinelStatus of 0 passes null, so the description carries no code. A
                        // value of 12 is passed as the text "12".
                        message = LicenseUtilities.GetStatusDescription(status, sentinelStatus != 0 ? sentinelStatus.ToString() : null);
                        _messageBoxManager.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }

                // This runs whether or not the return succeeded, and it overwrites both status
                // variables with the result of getting a new license.
                status = ProductState.GetLicense(out sentinelStatus);
                // Published before any error is shown, so the title and license bindings update at
                // once. This class's own LicenseStatusChangedMessage handler does that refresh.
                _eventAggregator.PublishOnUIThread(new LicenseStatusChangedMessage());
                if (status != LicenseStatus.Success)
                {
                    caption = Application.Current.TryFindResource("FloatingLicenseErrorTitle").ToString();
                    if (status == LicenseStatus.LicenseServerStatus)
                    {
                        var vm = new LicenseServerStatusViewModel() { DisplayName = caption };

                        // The "InReaderMode" text is added only when IsFreeMode reports false.
                        if (!ProductState.IsFreeMode())
                        {
                            vm.PostMessage = Application.Current.TryFindResource("InReaderMode").ToString();
                        }

                        _windowManager.ShowDialog(vm);
                    }
                    else
                    {
                        // In this branch sentinelStatus is passed as text even when it is 0, so
                        // the text is "0".
                        message = LicenseUtilities.GetStatusDescription(status, sentinelStatus.ToString());
                        if (!ProductState.IsFreeMode())
                        {
                            message += $"{Environment.NewLine}{Application.Current.TryFindResource("InReaderMode")}";
                        }

                        _messageBoxManager.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
            }
        }

        public void TranslationsEditor()
        {
            var vm = new TranslationsEditorViewModel(_eventAggregator, _windowManager);
            // Ties the editor's IsActive state to OnIsTranslationsEditorOpenChanged, so this view
            // model learns when the editor opens and closes.
            ScreenViewModelUtilities.BindIsActiveProperty(vm, this.OnIsTranslationsEditorOpenChanged);

            // ShowWindow opens a modeless window, so the main window stays usable. Setting Owner
            // to the main window ties the editor window to it.
            _windowManager.ShowWindow(vm, null, new Dictionary<string, object> { { "Owner", Application.Current.MainWindow } });
        }

        public void TemplatesEditor()
        {
            var vm = new TemplatesEditorViewModel(_eventAggregator, _windowManager);
            // Unlike the translations editor, this opens as a modal dialog and blocks until it is
            // closed.
            _windowManager.ShowDialog(vm, null, new Dictionary<string, object> { { "Owner", Application.Current.MainWindow } });
        }

        public void HomePage()
        {
            // HomePage, Library, Workspace and Options only set the matching ...TabItemSelected
            // flag. Nothing else changes.
            this.HomeTabItemSelected = true;
        }

        public void Library()
        {
            this.LibraryTabItemSelected = true;
        }

        public void Workspace()
        {
            this.WorkspaceTabItemSelected = true;
        }

        public void Options()
        {
            this.SettingsTabItemSelected = true;
        }

        public void New2DDocument()
        {
            _messageBoxManager.Show("Not yet implemented");
        }

        public void New3DDocument()
        {
            // Calls the handler directly instead of publishing, so only this instance reacts. No
            // paths are given because the Empty3D kind needs none.
            this.Handle(new AddDocumentsMessage(null, AddDocumentsMessage.AddDocumentType.Empty3D));
        }

        public void AddDocument()
        {
            // Passes no paths, only the FromFiles kind, to the AddDocumentsMessage handler below.
            this.Handle(new AddDocumentsMessage(null, AddDocumentsMessage.AddDocumentType.FromFiles));
        }

        public void RemoveDocument()
        {
            _messageBoxManager.Show("Not yet implemented");
        }

        public void CheckForUpdates()
        {
            this._updater.CheckForUpdates(true);
        }

        public void AboutDialog()
        {
            // The dialog is told whether the product runs in free mode.
            var vm = new AboutViewModel(ProductState.IsFreeMode());
            _windowManager.ShowDialog(vm);
        }

        public async void OnDropFile(DragEventArgs e)
        {
            var currentWorkspace = SettingsViewModel.WorkspaceViewModel;
            if (currentWorkspace.IsConnected)
            {
                // The workspace file should not be fetched as the entire tree needs to be loaded
                return;
            }

            // The FileDrop format holds the dropped paths as a string array, and
            // OpenFilesOrFolders receives them as one batch.
            string[] files = (string[])e.Data.GetData(System.Windows.DataFormats.FileDrop);
            await this.OpenFilesOrFolders(files);
        }

        /// <summary>
        /// Reached through published messages and directly from New3DDocument and AddDocument.
        /// </summary>
        public void Handle(AddDocumentsMessage message)
        {
            // Switch back to the Workspace if we were in Library/Recently Viewed Files tree
            this.Workspace();

            // Open All or Add the file
            WorkspaceViewModel.AddDocuments(message.FilePaths, message.AddType);
        }

        public void Handle(OpenedFileMessage message)
        {
            // Runs first so the workspace-content state is current before the connection and
            // recent-file updates below.
            this.NotifyWorkspaceContentExists();

            // Uses the version key carried by the opened file together with the current
            // IsConnected value.
            this.ConnectToCONNECTServer(message.CentroResourceVersionKey, this.IsConnected);
            // Rebuilds the Home menu's recent files for the current connected state, because
            // opening a file can change that list.
            this.SetHomeMenuRecentFiles(this.IsConnected);

            if (!ProductState.IsFreeMode())
            {
                // Only outside free mode, a locked license is returned once a file has opened. The
                // status from that call is not checked.
                ProductState.ReturnLockedLicense(out var status);
            }

            // The published message reaches this class's LicenseStatusChangedMessage handler,
            // which refreshes the title and license-dependent properties.
            _eventAggregator.PublishOnUIThread(new LicenseStatusChangedMessage());
            this.NotifyOfPropertyChange(() => this.IsLicensedHasActiveDocument);
            this.NotifyOfPropertyChange(() => this.SettingsDifferFromDefaults);
            this.NotifyOfPropertyChange(() => this.CAD2CADEnabled);
            this.NotifyOfPropertyChange(() => this.WorkspaceViewModel);
        }

        public void Handle(ActivatedDocumentMessage message)
        {
            // Only messages flagged with Update3DStatus change Is3DDocumentActivated. Other
            // activations only re-raise WorkspaceViewModel.
            if (message.Update3DStatus)
            {
                // Has the potential to load settings via OpenGLSupport, generally only in Free mode
                this.Is3DDocumentActivated = message.Is3DDocument;
            }

            this.NotifyOfPropertyChange(() => this.WorkspaceViewModel);
        }

        public void Handle(RecentFileUpdatedMessage message)
        {
            this.SetHomeMenuRecentFiles(this.IsConnected);
        }

        public void Handle(WorkspaceMessage message)
        {
            this.Workspace();
        }

        public void Handle(LibraryMessage message)
        {
            this.Library();
        }

        public void Handle(ClosedActiveDocumentMessage message)
        {
            // The notifications run before the check below, so bindings see the state after the
            // close in both cases.
            this.NotifyWorkspaceContentExists();
            this.NotifyOfPropertyChange(() => this.IsLicensedHasActiveDocument);
            this.NotifyOfPropertyChange(() => this.CAD2CADEnabled);
            this.NotifyOfPropertyChange(() => this.WorkspaceViewModel);

            // When no document is left open, the loaded file name is cleared and the Home tab is
            // selected.
            if (!this.WorkspaceViewModel.WorkspaceInfoViewModel.HasActiveDocument)
            {
                this.SetLoadedFile(string.Empty);
                this.HomePage();
            }
        }

        public void Handle(LicenseStatusChangedMessage message)
        {
            // The product title depends on free mode, so it and the loaded file caption are
            // rebuilt. SetLoadedFile is given the stored loadedFile again so its text is
            // recomputed.
            this.SetProductTitle(ApplicationProperties.GetProductTitle(ProductState.IsFreeMode(), true));
            this.SetLoadedFile(this.loadedFile);
            this.SetLicenseStatus();
            this.SetHomeMenuRecentFiles();
            this.NotifyOfPropertyChange(() => this.IsLicensed);
            this.NotifyOfPropertyChange(() => this.LicenseStatusBrush);
            this.NotifyOfPropertyChange(() => this.IsLicensedHasActiveDocument);
            this.NotifyOfPropertyChange(() => this.CAD2CADEnabled);
            this.NotifyOfPropertyChange(() => this.BorrowLicenseEnabled);
            this.NotifyOfPropertyChange(() => this.ReturnLicenseEnabled);
            this.NotifyOfPropertyChange(() => this.BorrowOrReturnEnabled);

            // User activity tracking and the inactivity timer run only while
            // ProductState.IsLicensed is true. They are stopped on every change to unlicensed.
            if (ProductState.IsLicensed)
            {
                IdleDetectionUtilities.StartTrackingUserActivity();
                _inactivityTimerManager.EnableInactivityTimer();
            }
            else
            {
                IdleDetectionUtilities.EndTrackingUserActivity();
                _inactivityTimerManager.DisableInactivityTimer();
            }
        }

        public void Handle(CheckConnectionMessage message)
        {
            this.CheckConnection();
        }

        public void Handle(QuickAccessToolBarPanelMessage message)
        {
            // Message types without a case here are ignored.
            switch (message.Type)
            {
                case QuickAccessToolBarPanelMessage.MessageType.New2DDocument:
                    _messageBoxManager.Show("Not yet implemented");
                    break;
                case QuickAccessToolBarPanelMessage.MessageType.New3DDocument:
                    this.New3DDocument();
                    break;

                // Open
                case QuickAccessToolBarPanelMessage.MessageType.OpenFile:
                    // false loads the whole file. The LoadOnlyAssemblyTree case below passes true
                    // to load only the assembly tree.
                    this.OpenFile(false);
                    break;
                case QuickAccessToolBarPanelMessage.MessageType.OpenFileWithLowPreset:
                    // Each preset entry maps one to one onto an OpenFileMessage.PerformanceMode
                    // value.
                    this.OpenWithPreset(OpenFileMessage.PerformanceMode.Low);
                    break;
                case QuickAccessToolBarPanelMessage.MessageType.OpenFileWithBalancedPreset:
                    this.OpenWithPreset(OpenFileMessage.PerformanceMode.Balanced);
                    break;
                case QuickAccessToolBarPanelMessage.MessageType.OpenFileWithHighPreset:
                    this.OpenWithPreset(OpenFileMessage.PerformanceMode.High);
                    break;
                case QuickAccessToolBarPanelMessage.MessageType.OpenFileWithHighestPreset:
                    this.OpenWithPreset(OpenFileMessage.PerformanceMode.Highest);
                    break;
                case QuickAccessToolBarPanelMessage.MessageType.LoadOnlyAssemblyTree:
                    this.OpenFile(true);
                    break;
                case QuickAccessToolBarPanelMessage.MessageType.ImportDialog:
                    this.ImportFile();
                    break;

                // Save
                case QuickAccessToolBarPanelMessage.MessageType.SaveFile:
                    // Saving is published rather than done here, so whatever handles
                    // SaveFileMessage performs the save. It matches SaveFile below.
                    _eventAggregator.PublishOnUIThread(new SaveFileMessage(SaveFileMessage.SaveType.Save));
                    break;

                case QuickAccessToolBarPanelMessage.MessageType.EmailDocument:
                    this.EmailDocument();
                    break;

                // Print
                case QuickAccessToolBarPanelMessage.MessageType.PrintDocument:
                    this.PrintDocument();
                    break;
                case QuickAccessToolBarPanelMessage.MessageType.PrintRegion:
                    this.PrintRegion();
                    break;

                // Snapshots
                case QuickAccessToolBarPanelMessage.MessageType.NewSnapshot:
                    this.NewSnapshot();
                    break;
                case QuickAccessToolBarPanelMessage.MessageType.TakeSnapshot:
                    _messageBoxManager.Show("Not yet implemented");
                    break;
                case QuickAccessToolBarPanelMessage.MessageType.InsertSnapshot:
                    _messageBoxManager.Show("Not yet implemented");
                    break;
                case QuickAccessToolBarPanelMessage.MessageType.Help:
                    HelpDialog();
                    break;

                // Undo/redo of the active document
                case QuickAccessToolBarPanelMessage.MessageType.Undo:
                    this.Undo();
                    break;
                case QuickAccessToolBarPanelMessage.MessageType.Redo:
                    this.Redo();
                    break;
            }
        }

        /// <summary>
        /// The main toolbar panel's buttons run the same actions as the quick access toolbar's,
        /// which both messages name alike.
        /// </summary>
        public void Handle(MainToolBarPanelMessage message)
        {
            // Converts by enum name. For example, a main toolbar type named Undo becomes
            // QuickAccessToolBarPanelMessage.MessageType.Undo. A name with no match makes
            // Enum.Parse throw an ArgumentException.
            Handle(new QuickAccessToolBarPanelMessage((QuickAccessToolBarPanelMessage.MessageType)Enum.Parse(typeof(QuickAccessToolBarPanelMessage.MessageType), message.Type.ToString())));
        }

        public void Handle(SettingsPageMessage message)
        {
            this.Options();
        }

        public void Handle(RefreshSettingsMessage message)
        {
            // Messages this instance sent itself are skipped. Only refreshes from elsewhere
            // re-raise these three notifications.
            if (message.Sender != this)
            {
                this.NotifyOfPropertyChange(() => this.MainNavigationTabsVisibility);
                this.NotifyOfPropertyChange(() => this.SettingsDifferFromDefaults);
                this.NotifyOfPropertyChange(() => this.CheckForUpdatesEnabled);
            }
        }

        public void Handle(SelectedDocumentMessage message)
        {
            this.SetLoadedFile(message.FilePath);
        }

        public void Handle(FrequencyUpdateChangedMessage message)
        {
            this.UpdateAutoUpdateTimer();
        }

        public void Handle(UpdateLanguageMessage message)
        {
            // Recent files, product title, loaded file caption and user name all hold localized
            // text, so each is rebuilt for the new language.
            this.SetHomeMenuRecentFiles();
            this.SetProductTitle(ApplicationProperties.GetProductTitle(ProductState.IsFreeMode(), true));
            this.SetLoadedFile(this.loadedFile);
            this.NotifyOfPropertyChange(() => this.LoggedUserName);

            // Need to refresh importer information since the text may be multi-lingual
            var importModels = ImportUtilities.GetImportModels();
            foreach (var importModel in importModels)
            {
                importModel.ResortOptions();
            }
        }

        public void Handle(UpdateThemeMessage message)
        {
            // Only the license status brush depends on the theme here.
            this.NotifyOfPropertyChange(() => this.LicenseStatusBrush);
        }

        public void Handle(KeyboardMessage message)
        {
            // Keys from elsewhere go through the same path as key presses on this window.
            this.OnPreviewKeyDown(message.Key, message.IsRepeat);
        }

        public void Handle(ToggleOnlyGraphicsToolBarMessage message)
        {
            this.ToggleOnlyGraphics();
        }

        public void Handle(ProcessExitedMessage message)
        {
            // Closing completes only when shutdown has started and no viewer process is still
            // saving. Each process exit checks again, so the last saving process to exit triggers
            // Dispose and Shutdown(0).
            if (this.ShutdownInProgress && ViewerViewModel.SavingViewerProcessesOnClosing.Count == 0)
            {
                this.Dispose();
                Application.Current.Shutdown(0);
            }
        }

        public void Handle(UpdateShatteredMessage message)
        {
            this.NotifyOfPropertyChange(() => this.IsShatteredAssembly);
        }

        public void Handle(ShowFileExistsDialogMessage message)
        {
            // The format string gets the file path as argument 0 and a line break as argument 1.
            var result = _messageBoxManager.Show(
                string.Format(Application.Current.TryFindResource("FileExistsMessage").ToString(), message.FilePath, Environment.NewLine),
                Application.Current.TryFindResource("FileExistsDialog").ToString(),
                MessageBoxButton.YesNo,
                MessageBoxImage.Question);

            // The answer is written back into the message object, which is this handler's only
            // output. Any result other than Yes gives false.
            message.Overwrite = result == MessageBoxResult.Yes;
        }

        public void Handle(ExitMessage message)
        {
            Exit();
        }

        public void Handle(SetPanelVisibilityMessage message)
        {
            // The switch uses UpdatePanelVisibilityMessage.PanelType because
            // SetPanelVisibilityMessage derives from that message. A type with no case changes no
            // flag, but the persist step below still runs.
            switch (message.Type)
            {
                case UpdatePanelVisibilityMessage.PanelType.ErrorsAndWarnings:
                    this.IsErrorsAndWarningsListVisible = message.IsVisible;
                    break;
                case UpdatePanelVisibilityMessage.PanelType.Output:
                    this.IsOutputVisible = message.IsVisible;
                    break;
                case UpdatePanelVisibilityMessage.PanelType.Console:
                    this.IsConsoleVisible = message.IsVisible;
                    break;
            }

            // Answered here, once the flag is set, since the handler below also receives this
            // derived message in an order nothing guarantees.
            this.Handle(new UpdatePanelVisibilityMessage());
        }

        public void Handle(UpdatePanelVisibilityMessage message)
        {
            // A SetPanelVisibilityMessage is also an UpdatePanelVisibilityMessage, so it arrives
            // here too. It is skipped, and the plain message sent by its own handler does the work
            // after the flag is set.
            if (message is SetPanelVisibilityMessage)
            {
                return;
            }

            // Persist these settings so the viewer can initialize to the updated visibility
            Dictionary<UpdatePanelVisibilityMessage.PanelType, bool> PanelVisibility = new Dictionary<UpdatePanelVisibilityMessage.PanelType, bool>
            {
                { UpdatePanelVisibilityMessage.PanelType.ErrorsAndWarnings, this.IsErrorsAndWarningsListVisible },
                { UpdatePanelVisibilityMessage.PanelType.Output, this.IsOutputVisible },
                { UpdatePanelVisibilityMessage.PanelType.Console, this.IsConsoleVisible },
            };
            // A new dictionary is built from all three flags each time, so the stored settings
            // always describe every panel, not only the one that changed.
            this.SettingsViewModel.ViewerSettingsViewModel.ViewerPanelsVisibility = PanelVisibility;

            // Update the active viewer's panel states (if it exists)
            if (this.WorkspaceViewModel.ActiveItem is ViewerViewModel viewerVM)
            {
                // Only the active item is updated, and only when it is a ViewerViewModel.
                viewerVM.UpdatePanelsVisibility(PanelVisibility);
            }
        }

        public void Handle(IdleDetectionMessage message)
        {
            // Turns the inactivity timer on or off without touching user activity tracking, unlike
            // the license handler above.
            if (message.Enable)
            {
                this._inactivityTimerManager.EnableInactivityTimer();
            }
            else
            {
                this._inactivityTimerManager.DisableInactivityTimer();
            }
        }

        public void Handle(ViewerActivatedMessage message)
        {
            // Activating any viewer leaves the Home page.
            this.HomePageActive = false;
        }

        public void Handle(RecentCentroFileOptionsMessage message)
        {
            // The dialog gets the aggregator so it can publish its own follow-up messages.
            var vm = new RecentCentroFileOptionsViewModel(message.RecentFile, this._eventAggregator);
            _windowManager.ShowDialog(vm);
        }

        public void Handle(OpenLoginMessage message)
        {
            this.LoginSettings();
        }

        /// <summary>
        /// Logging out ends the Centro session as the start does: the stored connection's password
        /// is cleared and its client released.
        /// </summary>
        public void Handle(LogoutMessage message)
        {
            // The manager is disposed when the block ends, even if Logout throws.
            using (var centroManager = new Centro.Managers.CentroManager())
            {
                // Logout is attempted only when the manager reports no initialization error. Its
                // two out results are discarded.
                if (centroManager.InitializationErrorData.IsEmpty)
                {
                    centroManager.Logout(out _, out _, true);
                }
            }
        }

        /// <summary>
        /// Does nothing when the view is missing or is not a Window.
        /// </summary>
        public void Handle(ActivateMainWindowMessage message)
        {
            (this.GetView() as Window)?.Activate();
        }

        /// <summary>
        /// Keeps a single console instance. Later runs only toggle that instance through
        /// SetHomeScriptConsoleActive.
        /// </summary>
        public void Handle(HomeScriptRunMessage message)
        {
            if (this.homeScriptConsoleViewModel != null)
            {
                this.SetHomeScriptConsoleActive();
                return;
            }

            this.homeScriptConsoleViewModel = new HomeScriptConsoleViewModel(this.PythonNETConsoleContainerViewModel, this._windowManager, this._eventAggregator);
            // The handler is attached before the window is shown, so the first deactivation is
            // already observed.
            this.homeScriptConsoleViewModel.Deactivated += this.OnHomeScriptDialogDeactivated;
            _windowManager.ShowWindow(this.homeScriptConsoleViewModel);

            var window = (MinimizableWindow)homeScriptConsoleViewModel.GetView();
            // Moves the window 250 device-independent units below where the window manager placed
            // it. The cast assumes the view is a MinimizableWindow.
            window.Top += 250;
        }

        public void Handle(ClearScriptsMessage message)
        {
            // OfType skips any workspace item that is not a viewer.
            var viewModels = this.WorkspaceViewModel.Items.OfType<ViewerViewModel>();
            foreach (var viewModel in viewModels)
            {
                viewModel.ClearScripts();
            }
        }

        public void Handle(ScriptRemovedMessage message)
        {
            // The Home scripting list is updated before the viewers.
            this.HomeScriptingViewModel.RemoveScript(message.ScriptPath);

            var viewModels = this.WorkspaceViewModel.Items.OfType<ViewerViewModel>();
            foreach (var viewModel in viewModels)
            {
                // Each viewer's removal is started without awaiting, so the viewers run
                // concurrently and this handler returns before they finish.
                _ = viewModel.RemoveScriptInViewer(message.ScriptPath);
            }
        }

        public void Handle(ScriptAddedMessage message)
        {
            this.HomeScriptingViewModel.AddExistingScript(message.ScriptPath);

            var viewModels = this.WorkspaceViewModel.Items.OfType<ViewerViewModel>();
            foreach (var viewModel in viewModels)
            {
                // As with removal, each viewer's add is started without awaiting.
                _ = viewModel.AddScriptInViewer(message.ScriptPath);
            }
        }

        public void Handle(LoadWithPresetMessage message)
        {
            // saveSettings is false, so the preset applies to this load without being stored.
            // ReloadSettingsAfterLoadMessage restores the options afterwards.
            this.SettingsViewModel.ImportersViewModel.SetPerformanceOnLoadFile(message.ImportModel, message.Mode, saveSettings: false);
        }

        public void Handle(ReloadSettingsAfterLoadMessage message)
        {
            // Pairs with LoadWithPresetMessage above and puts the importer options back after a
            // preset load.
            this.SettingsViewModel.ImportersViewModel.RestoreOptions();
        }

        public void SetHomeScriptConsoleActive()
        {
            // Before the first HomeScriptRunMessage there is no console to toggle.
            if (this.homeScriptConsoleViewModel == null)
            {
                return;
            }

            // Runs on the UI thread because it reads and changes the console window.
            Execute.OnUIThread(() =>
            {
                // Temporarily remove the event to prevent the message triggering hiding the Home Script Console
                this.homeScriptConsoleViewModel.Deactivated -= this.OnHomeScriptDialogDeactivated;

                // Show the script console, follow the scripting button
                this.homeScriptConsoleViewModel.IsConsoleOpen = !this.homeScriptConsoleViewModel.IsConsoleOpen;
                var window = (MinimizableWindow)homeScriptConsoleViewModel.GetView();

                // If the window isn't shown but we want to show it, or
                // if the window is shown but we don't want to show it, then toggle the visibility
                if ((this.homeScriptConsoleViewModel.IsConsoleOpen && window.Visibility != Visibility.Visible) ||
                    (!this.homeScriptConsoleViewModel.IsConsoleOpen) && window.Visibility == Visibility.Visible)
                {
                    // Toggles only when the window disagrees with the new flag. If IsConsoleOpen
                    // becomes true while the window is hidden, it is shown. If it becomes false
                    // while the window is visible, it is hidden. Matching states are left alone.
                    this.homeScriptConsoleViewModel.ToggleVisibility();
                }

                // Activate the window if it is being shown
                if (window.Visibility == Visibility.Visible)
                {
                    // The window is brought to the front only when it ended up visible.
                    window.Activate();
                }

                // Restore the event
                this.homeScriptConsoleViewModel.Deactivated += this.OnHomeScriptDialogDeactivated;
            });
        }

        public void Undo()
        {
            // Undo and Redo act on whatever the workspace treats as the active document.
            this.WorkspaceViewModel.Undo();
        }

        public void Redo()
        {
            this.WorkspaceViewModel.Redo();
        }

        public void SaveFile()
        {
            _eventAggregator.PublishOnUIThread(new SaveFileMessage(SaveFileMessage.SaveType.Save));
        }

        public void SaveMonolithicFile()
        {
            // Each save variant only publishes a SaveFileMessage with its kind. SaveLocalCopy
            // publishes the same SaveACopy kind as SaveACopyFile.
            _eventAggregator.PublishOnUIThread(new SaveFileMessage(SaveFileMessage.SaveType.SaveMonolithicFile));
        }

        public void SaveAsFile()
        {
            _eventAggregator.PublishOnUIThread(new SaveFileMessage(SaveFileMessage.SaveType.SaveAs));
        }

        public void SaveACopyFile()
        {
            _eventAggregator.PublishOnUIThread(new SaveFileMessage(SaveFileMessage.SaveType.SaveACopy));
        }

        public void SaveLocalCopy()
        {
            _eventAggregator.PublishOnUIThread(new SaveFileMessage(SaveFileMessage.SaveType.SaveACopy));
        }

        /// <summary>
        /// Does nothing unless a document is active. The monolithic file is built from the active
        /// viewer's model, and goes to that viewer's Centro part and version.
        /// </summary>
        public async void SaveToCloud()
        {
            if (this.WorkspaceViewModel.WorkspaceInfoViewModel.HasActiveDocument)
            {
                // If the active item is not a ViewerViewModel, null is passed for the viewer and
                // for both keys.
                var viewerViewModel = this.WorkspaceViewModel.ActiveItem as ViewerViewModel;

                // The settings value for generating links on save decides whether a share link
                // follows a successful upload.
                var response = await this.SaveToCloudAsync(viewerViewModel, viewerViewModel?.PartKey, viewerViewModel?.ResourceVersionKey, SettingsViewModel.GeneralSettingsViewModel.AutoGenerateLinksSaveToCentro);
                var caption = response.Success ?
                    Application.Current.TryFindResource(Constants.SuccessTextKey).ToString() :
                    Application.Current.TryFindResource(Constants.ErrorTextKey).ToString();

                // The outcome text is also published as a processing message, so it appears
                // outside the dialog too.
                _eventAggregator.PublishOnUIThread(new ProcessingMessageMessage(response.Message));

                _messageBoxManager.Show(response.Message, caption, MessageBoxButton.OK, response.Success ? MessageBoxImage.Information : MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// A Save to Centro that made its share link (Settings' "Auto generate links on save to
        /// Centro") shows the link of the active document it saved.
        /// </summary>
        public void Handle(SaveToCloudMessage message)
        {
            if (message.ShareLink && this.WorkspaceViewModel.ActiveItem is ViewerViewModel viewerViewModel)
                Handle(new ShareLinkMessage(viewerViewModel.FilePath, viewerViewModel.ResourceVersionKey));
        }

        /// <summary>
        /// A viewer saved to Centro with its link, or a recent file's Share link: the share link
        /// dialog shows the file's Centro link for the library's tenant, as the library's Share
        /// link does.
        /// </summary>
        public void Handle(ShareLinkMessage message)
        {
            // The link is built from the resource key and the library's TenantId. The dialog opens
            // centered on the screen.
            _windowManager.ShowDialog(new ShareLinkViewModel(message.FilePath, ResourceLinkUtilities.GetFileShareLink(message.ResourceKey, LibraryViewModel.TenantId))
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen
            });
        }

        public void DeleteRecentFile(string filePath)
        {
            // Matches the path exactly with string equality. A path not in the list publishes
            // nothing.
            var recentFile = this.HomeViewModel.RecentFiles.FirstOrDefault(file => file.FilePath == filePath);
            if (recentFile == null)
            {
                return;
            }

            // Published on the calling thread, so subscribers run before this method returns.
            _eventAggregator.PublishOnCurrentThread(new RemoveRecentFileMessage(recentFile));
        }

        /// <summary>
        /// Starts from a failure result with a generic error text. Each step replaces the result
        /// with its own, so the caller gets the last step's outcome and message.
        /// </summary>
        private async Task<OperationResult<bool>> SaveToCloudAsync(ViewerViewModel viewerViewModel, string partKey, string resourceVersionKey, bool shareLink = false)
        {
            var result = new OperationResult<bool>
            {
                Success = false,
                Message = Application.Current.TryFindResource(Constants.HomeScreenSaveCentroErrorTextKey).ToString()
            };

            // The temporary folder sits under the local application data path. CreateDirectory
            // does nothing if it already exists.
            var tempPath = Path.Combine(Path.Combine(ApplicationProperties.LocalApplicationDataPath, "mysf"), "temp");
            Directory.CreateDirectory(tempPath);

            _eventAggregator.PublishOnUIThread(new ProcessingStartedMessage($"{Application.Current.TryFindResource(Constants.BusyMessageAccessCentro)}..."));

            // The file name repeats the resource version key around an underscore. For example,
            // key "abc" gives "abc_abc".
            var filePath = Path.Combine(tempPath, $"{resourceVersionKey}_{resourceVersionKey}");

            // Makes this client's channel context current for the service calls inside the block.
            using (var operation = new OperationContextScope(this.WCFServiceViewModel.Client.InnerChannel))
            {
                // When the permission check fails, the file is neither written nor uploaded, but
                // the temporary folder is still deleted below.
                result = await this.CanSaveToCloudAsync(partKey, resourceVersionKey, tempPath);
                if (result.Success)
                {
                    // Create a monolithic file aside from the current working dataModel
                    var dataModel = viewerViewModel;
                    var caption = Application.Current.TryFindResource(Constants.SuccessTextKey).ToString();

                    // Writes the viewer's model to the temporary file. The upload runs only if
                    // that write succeeds.
                    result = await this.SaveToFileAsync(dataModel, filePath);
                    if (result.Success)
                    {
                        // This overload takes a file path and uploads the file written above.
                        result = await this.SaveToCloudAsync(filePath, shareLink);
                        caption = result.Success ? caption : Application.Current.TryFindResource(Constants.ErrorTextKey).ToString();
                    }
                    else
                    {
                        caption = Application.Current.TryFindResource(Constants.ErrorTextKey).ToString();
                    }

                    // Make the Save to Centro balloons disappear prior to the completion dialog
                    _eventAggregator.PublishOnUIThread(new ProcessingFinishedMessage());
                    // Activates the main window so the result dialog appears in front.
                    this.MainWindow.Activate();
                    _messageBoxManager.Show(result.Message, caption, MessageBoxButton.OK, result.Success ? MessageBoxImage.Information : MessageBoxImage.Error);

                    if (result.Success)
                    {
                        // On success, the published message reaches this class's
                        // SaveToCloudMessage handler, which shows the share link when shareLink is
                        // true.
                        _eventAggregator.PublishOnCurrentThread(new SaveToCloudMessage(shareLink));
                    }
                }

                // Removes the folder and the file written into it, whether or not the check
                // succeeded.
                DirectoryUtilities.Delete(tempPath);
            }

            // End the Save To Centro balloon processing
            _eventAggregator.PublishOnUIThread(new ProcessingFinishedMessage());

            // SaveToCloud turns this result into its own status message and dialog.
            return result;
        }

        /// <summary>
        /// Succeeds only when the part can be fetched for partKey. Any failure leaves Success
        /// false, with a message from the fault or exception.
        /// </summary>
        public async Task<OperationResult<bool>> CanSaveToCloudAsync(string partKey, string resourceVersionKey, string centroFolder)
        {
            var result = new OperationResult<bool>
            {
                Success = false,
                Message = Application.Current.TryFindResource(Constants.HomeScreenUploadPermissionsCentroErrorTextKey).ToString()
            };

            try
            {
                OperationResult<WCFServicePartInformation> getPartOperationResult = await this.WCFServiceViewModel.GetPartAsync(partKey);
                if (getPartOperationResult.Success)
                {
                    result.Success = true;
                }
            }
            catch (FaultException<CentroInfo> exception)
            {
                // Service faults of these two detail types give the text "first part:" followed by
                // a line break and a second detail field.
                result.Message = $"{exception.Detail.Message}:{Environment.NewLine}{exception.Detail.ReasonDescription}";
            }
            catch (FaultException<ExceptionInfo> exception)
            {
                result.Message = $"{exception.Detail.Type}:{Environment.NewLine}{exception.Detail.Message}";
            }
            catch (Exception exception)
            {
                result.Message = exception.Message;
                // Only unexpected exceptions are written to the error log. The two service fault
                // types are only reported in the message.
                LogUtilities.AppendErrorLogToFile(exception);
            }
            finally
            {
                // Runs on every path, so the busy indicator started by the caller ends after the
                // check.
                _eventAggregator.PublishOnUIThread(new ProcessingFinishedMessage());
            }

            return result;
        }
    }
}
