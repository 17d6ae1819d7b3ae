/*
 * Implements the main window's user actions: opening, importing and closing documents, the export
 * dialogs, printing and snapshots, screen-mode toggles, panel visibility, support and help links,
 * login and logout, and license borrowing. Most actions do not do the work themselves; they
 * publish a message through the shared _eventAggregator, and other handlers react to it.
 * Dialog-based actions show a view model through _windowManager and act only when ShowDialog
 * returns true. Export actions build a format-specific export model from _activeDocumentPath and,
 * after the dialog confirms, send the path the model holds. Window events such as activation, key
 * presses, tab selection and closing are routed to focus handling and to the shutdown checks for
 * scripts and unsaved files.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.IO;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Caliburn.Micro;
using ControlzEx.Theming;
using SpinFire.Commandline;
using SpinFire.Common;
using SpinFire.Common.Interfaces;
using SpinFire.Common.Messages;
using SpinFire.Common.Messages.Export;
using SpinFire.Common.Messages.Scripting;
using SpinFire.Common.Models;
using SpinFire.Common.Properties;
using SpinFire.Common.Utilities;
using static SpinFire.Common.Utilities.ApplicationProperties;
using SpinFire.Common.ViewModels;
using SpinFire.Controls.FileFolderPicker;
using SpinFire.Home.Interfaces;
using SpinFire.Home.Messages;
using SpinFire.Home.ViewModels;
using SpinFire.License;
using SpinFire.Messages;
using SpinFire.Models;
using SpinFire.Scripting.Messages;
using SpinFire.UI.Graphics.Messages;
using SpinFire.UI.Graphics.Models.Export;
using SpinFire.UI.Graphics.Utilities;
using SpinFire.UI.Options;
using SpinFire.Utilities;
using SpinFire.Views;
using SpinFire.Workspace.Messages;
using SpinFire.Workspace.ViewModels;
using Brushes = System.Windows.Media.Brushes;
using Color = System.Windows.Media.Color;
using MessageBox = System.Windows.MessageBox;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MessageBoxImage = System.Windows.MessageBoxImage;
using MessageBoxResult = System.Windows.MessageBoxResult;
using MouseButtonEventArgs = System.Windows.Input.MouseButtonEventArgs;
using WindowState = System.Windows.WindowState;
using SelectionChangedEventArgs = System.Windows.Controls.SelectionChangedEventArgs;

namespace SpinFire.ViewModels
{
    public partial class MainViewModel : Screen, IMainWindow, IDisposable,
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
        IHandle<RecentFileUpdatedMessage>,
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
        #region Public Methods

        /// <summary>
        /// Overrides Caliburn.Micro's deactivation hook. The scheduler is shut down only when the
        /// screen is actually closing, not on a plain deactivation. The base implementation runs
        /// after that shutdown.
        /// </summary>
        protected override void OnDeactivate(bool close)
        {
            if (close)
            {
                scheduler.Shutdown();
            }
            base.OnDeactivate(close);
        }

        /// <summary>
        /// Explicit IMainWindow implementation that forwards to the static EmailSupport of this
        /// class.
        /// </summary>
        void IMainWindow.EmailSupport()
        {
            EmailSupport();
        }

        /// <summary>
        /// Explicit IMainWindow implementation that forwards to the public OpenFile(bool) overload.
        /// </summary>
        void IMainWindow.OpenFile(bool loadOnlyAssemblyTree)
        {
            OpenFile(loadOnlyAssemblyTree);
        }

        /// <summary>
        /// Explicit IMainWindow implementation that forwards to the public OpenFile(string)
        /// overload, which opens the picker in the given directory.
        /// </summary>
        void IMainWindow.OpenFile(string directory)
        {
            OpenFile(directory);
        }

        /// <summary>
        /// A null _loginStatus is treated as false. Floating license settings are applied only when the
        /// dialog returns true; a false or null result leaves them unchanged. The dialog view model
        /// is disposed once the dialog closes.
        /// </summary>
        public void LoginSettings()
        {
            using (var dialogViewModel = new LoginSettingsDialogViewModel(_eventAggregator, _loginStatus ?? false))
            {
                // ShowDialog returns a nullable bool, so comparing with true treats both a cancel
                // (false) and a null result as no confirmation.
                if (_windowManager.ShowDialog(dialogViewModel, null, null) == true)
                {
                    // Only a confirmed dialog triggers a fresh connection check. A cancelled
                    // dialog leaves the current connection state as it is.
                    CheckConnection();
                }
            }
        }

        public void Logout()
        {
            // The logout message goes out before the local state is reset, so handlers of
            // LogoutMessage can still read the logged-in values.
            _eventAggregator.PublishOnUIThread(new LogoutMessage());
            
            SetLoggedIn(false);

            // Clearing LoggedUserName also changes how OpenContextMenu behaves: the next click
            // opens the login settings dialog instead of the user menu.
            LoggedUserName = null;
            IsConnected = false;
            IsVisualize = false;
        }

        /// <summary>
        /// Static action that opens the help URI with the system's default handler for that URI,
        /// typically the browser.
        /// </summary>
        public static void HelpDialog()
        {
            ProcessUtilities.LaunchDefaultProcess(ApplicationProperties.SpinFireHelpUri.ToString());
        }

        /// <summary>
        /// Static action that opens the license setup help page with the default handler for its
        /// URI.
        /// </summary>
        public static void ActivationInformation()
        {
            ProcessUtilities.LaunchDefaultProcess(ApplicationProperties.HelpSetupLicensePageUri.ToString());
        }

        public void Telemetry()
        {
            // The first-startup flag is cleared and saved whatever the dialog returns, so a
            // cancelled dialog still counts as shown.
            _windowManager.ShowDialog(new TelemetryViewModel());
            TelemetrySettings.Default.FirstStartup_11_10_2 = false;
            TelemetrySettings.Default.Save();
        }

        /// <summary>
        /// With LoggedUserName null or empty, the login settings dialog opens instead of the menu. The menu
        /// opens only when the clicked element has its own ContextMenu.
        /// </summary>
        public void OpenContextMenu(RoutedEventArgs eventArgs)
        {
            if (string.IsNullOrEmpty(LoggedUserName))
            {
                LoginSettings();
            }
            else if (eventArgs.OriginalSource is FrameworkElement frameworkElement && frameworkElement.ContextMenu != null)
            {
                // Setting PlacementTarget makes the menu position itself relative to the clicked
                // element rather than the mouse or window default.
                frameworkElement.ContextMenu.PlacementTarget = frameworkElement;
                frameworkElement.ContextMenu.IsOpen = true;
            }
        }

        /// <summary>
        /// Static action. It does nothing when no main window exists. Otherwise it asks the window
        /// to close, which raises the window's normal closing sequence instead of ending the
        /// process directly.
        /// </summary>
        public static void Exit()
        {
            if (Application.Current.MainWindow != null)
            {
                Application.Current.MainWindow.Close();
            }
        }

        public static void EmailSupport()
        {
            // EscapeDataString percent-encodes spaces, newlines and the non-breaking spaces, so
            // the subject and body survive as query values in the mailto URI.
            var emailSubject = Uri.EscapeDataString("Contoso Support Request");
            // The body is a fill-in template of questions followed by a getting-started link taken
            // from ApplicationProperties.
            var emailBody = Uri.EscapeDataString(
                "Describe the Issue or Question below:\u00A0\n\n" +
                "Version of Windows Operating System:\u00A0\n\n" +
                "Version of SpinFire installed (Top of the Application):\u00A0\n\n" +
                "Seat ID (License Number):\u00A0\n\n" +
                "Version of Floating License Manager Installed (If Known):\u00A0\n\n" +
                "When did the issue start occurring:\u00A0\n\n" +
                "Priority: \n\n" +
                "Country:\u00A0\n\n" +
                "Useful SpinFire Link: \n" +
                string.Format("Check our Getting Started with SpinFire: {0}",
                    ApplicationProperties.HelpRecommendedStepsToGetStartedPageUri));

            string mailTo = $"mailto:support@contoso.example?subject={emailSubject}&body={emailBody}";
            // Process.Start on a mailto URI hands it to the registered mail handler. The result
            // depends on the machine's configured default mail client.
            Process.Start(mailTo);
        }

        /// <summary>
        /// Chooses one loading call from the command-line options and waits for its boolean result
        /// synchronously through .Result. The flags are checked in a fixed order:
        /// OpenWithExistingViewer, then ImportToExistingViewer, then the Low, Balanced, High and
        /// Highest presets, and a plain LoadFiles when none is set. The first set flag wins, so
        /// with both ImportToExistingViewer and LoadWithHighPreset set, the files are imported and
        /// the preset is ignored.
        /// </summary>
        public static bool LoadFilesWithOptions(
            AllOptions options,
            IMasterInstanceCommunication masterInstanceCommunication,
            List<string> filePaths)
        {
            if (!options.OpenWithExistingViewer)
            {
                if (!options.ImportToExistingViewer)
                {
                    if (!options.LoadWithLowPreset)
                    {
                        if (!options.LoadWithBalancedPreset)
                        {
                            if (!options.LoadWithHighPreset)
                            {
                                if (!options.LoadWithHighestPreset)
                                {
                                    // No option is set, so the files are loaded without a
                                    // performance preset.
                                    return masterInstanceCommunication.LoadFiles(filePaths).Result;
                                }

                                return masterInstanceCommunication.LoadFilesWithPreset(filePaths,
                                    OpenFileMessage.PerformanceMode.Highest).Result;
                            }

                            return masterInstanceCommunication.LoadFilesWithPreset(filePaths,
                                OpenFileMessage.PerformanceMode.High).Result;
                        }

                        return masterInstanceCommunication.LoadFilesWithPreset(filePaths,
                            OpenFileMessage.PerformanceMode.Balanced).Result;
                    }

                    return masterInstanceCommunication.LoadFilesWithPreset(filePaths,
                        OpenFileMessage.PerformanceMode.Low).Result;
                }

                return masterInstanceCommunication.ImportFiles(filePaths).Result;
            }

            // OpenWithExistingViewer has the highest priority and loads the files into the current
            // workspace.
            return masterInstanceCommunication.LoadFilesToCurrentWorkspace(filePaths).Result;
        }

        public void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (Application.Current.MainWindow != null)
            {
                // Selection changes whose first added item is a ViewerViewModel return early, so
                // switching viewer documents never moves focus onto a tab item here.
                if (e.AddedItems.Count >= 1 && e.AddedItems[0] is ViewerViewModel)
                {
                    return;
                }

                // Only selection changes of the main tab control move focus. Other selectors that
                // bubble this event through the same handler are ignored.
                if (sender == _mainView.MainTabControl && e.AddedItems.Count >= 1)
                {
                    if (e.AddedItems[0] is TabItem tabItem && !tabItem.IsFocused)
                    {
                        // The tab item is focused only when it is not focused already, which
                        // avoids a redundant focus change and the events that come with it.
                        tabItem.Focus();
                    }
                }
            }
        }

        public void OnKeyDown(KeyEventArgs e)
        {
            // Forwards the key and its auto-repeat flag to the shared OnKeyHandler, so repeated
            // key-down events can be told apart from the first press.
            OnKeyHandler(e.Key, e.IsRepeat);
        }

        public void SetKeyboardFocusToViewer(Window window, EventArgs e)
        {
            // Focus is moved only for a visible, active window. A minimized or inactive window
            // must not pull keyboard focus into the viewer.
            if (window == null
                || window.WindowState == WindowState.Minimized
                || !window.IsActive)
            {
                return;
            }

            // A document must be active in a selected workspace tab, otherwise there is no viewer
            // to receive focus.
            if (WorkspaceTabItemSelected && WorkspaceViewModel.WorkspaceInfoViewModel.HasActiveDocument)
            {
                var key = new Action(() =>
                {
                    SetKeyboardFocusToViewer();
                });
                // Queued at Background priority, so it runs after pending input and render work on
                // the dispatcher. The viewer has then finished updating before it takes keyboard
                // focus.
                Application.Current.Dispatcher.InvokeAsync(key, System.Windows.Threading.DispatcherPriority.Background);
            }
        }

        /// <summary>
        /// A true _ignoreNextActivation swallows exactly one activation: focus is not moved that time, and _ignoreNextActivation is reset
        /// so the next activation moves focus again.
        /// </summary>
        public void OnActivated(Window window, EventArgs e)
        {
            // On a normal activation this delegates to SetKeyboardFocusToViewer, which applies its
            // own window-state and active-document checks.
            if (_ignoreNextActivation == false)
            {
                SetKeyboardFocusToViewer(window, e);
            }
            else
            {
                _ignoreNextActivation = false;
            }
        }

        /// <summary>
        /// Runs the shutdown checks in sequence. Open scripts are handled first, and unsaved files
        /// are offered for saving only if that step succeeded. A false from either step sets
        /// Cancel, so the window stays open. For example, if the script check returns false, the
        /// save prompt is skipped entirely and closing is cancelled.
        /// </summary>
        public async Task<bool> OnClosingAsync(CancelEventArgs cancelEventArgs)
        {
            bool ok = await HandleScriptsOnClosing();
            if (ok)
            {
                ok = await SaveChangedFilesOnClosing();
            }

            cancelEventArgs.Cancel = !ok;
            return ok;
        }

        /// <summary>
        /// _assemblyImportFileFilters is used when only the assembly tree is loaded and _importFileFilters otherwise. A null or empty
        /// result means the picker was cancelled and nothing is opened.
        /// </summary>
        public void OpenFile(bool loadOnlyAssemblyTree)
        {
            // The two leading null arguments are passed to the picker unchanged. Only the filter
            // set depends on loadOnlyAssemblyTree.
            string fileToOpen = FileFolderPicker.OpenFile(null, null,
                loadOnlyAssemblyTree ? _assemblyImportFileFilters : _importFileFilters);

            if (!string.IsNullOrEmpty(fileToOpen))
            {
                // The flag travels with the message, so the handler that opens the file knows
                // whether to load just the assembly tree.
                _eventAggregator.PublishOnUIThread(
                    new OpenFileMessage(fileToOpen, loadOnlyAssemblyTree));
            }
        }

        public void OpenFile(string directory)
        {
            // The picker starts in the given directory and always uses the full import filters.
            // The resulting message carries no assembly-tree flag.
            string fileToOpen = FileFolderPicker.OpenFile(null, directory,
                _importFileFilters);

            if (!string.IsNullOrEmpty(fileToOpen))
            {
                _eventAggregator.PublishOnUIThread(new OpenFileMessage(fileToOpen));
            }
        }

        public void OpenWithPreset(OpenFileMessage.PerformanceMode presetMode)
        {
             string fileToOpen = FileFolderPicker.OpenFile(null, null,
                _importFileFilters);

            if (!string.IsNullOrEmpty(fileToOpen))
            {
                // Opens a single picked file with the chosen performance preset. The other
                // positional arguments are fixed at false or null, and the preset is the ninth
                // argument.
                _eventAggregator.PublishOnUIThread(
                    new OpenFileMessage(fileToOpen, false, null, null, null, null, null, false, presetMode, null));
            }
        }

        public void ImportFile()
        {
            string[] filesToImport = FileFolderPicker.OpenFiles(null, null,
                _importFileFilters);

            // Only a null result stops the import. Any non-null array from the multi-select picker
            // is published as it is.
            if (filesToImport != null)
            {
                _eventAggregator.PublishOnUIThread(new ImportFilesMessage(filesToImport));
            }
        }

        public void CloseDocument()
        {
            // The stop-script message is published on the current thread before the close request
            // is sent to the UI thread. Running scripts are therefore told to stop before the
            // document they may be using is closed.
            _eventAggregator.PublishOnCurrentThread(new StopPythonNETScriptMessage());
            _eventAggregator.PublishOnUIThread(new CloseActiveDocumentMessage());
        }

        public void CloseAllDocuments()
        {
            // Same ordering as CloseDocument: scripts are stopped before all documents are asked
            // to close.
            _eventAggregator.PublishOnCurrentThread(new StopPythonNETScriptMessage());
            _eventAggregator.PublishOnUIThread(new CloseAllDocumentsMessage());
        }

        public void ExportImageDialog()
        {
            _eventAggregator.PublishOnUIThread(new ExportImageMessage());
        }

        public void ExportHardcopyDialog()
        {
            _eventAggregator.PublishOnUIThread(new ExportHardcopyMessage());
        }

        public void ExportPartsListDialog()
        {
            _eventAggregator.PublishOnUIThread(new ExportPartsListMessage());
        }

        /// <summary>
        /// 3D PDF export shows the export dialog inline instead of through OpenExportModelDialog.
        /// After confirmation it publishes Export3DPDFMessage with the model's SaveFilePath.
        /// </summary>
        public void Export3DPDFDialog()
        {
            PDF3DExportModel model = new PDF3DExportModel(_activeDocumentPath);
            // The title joins a localized resource with the active workspace item's display name.
            // The cast assumes WorkspaceViewModel.ActiveItem implements IHaveDisplayName.
            if (_windowManager.ShowDialog(new ExportViewModel(_windowManager, _eventAggregator, model, true)
            {
                DisplayName = $"{Application.Current.TryFindResource("Export3DPDFTitle")} - {((IHaveDisplayName)WorkspaceViewModel.ActiveItem).DisplayName}"
            }) == true)
            {
                // SaveFilePath is read only after the dialog returns true, so it holds whatever
                // path the dialog left in the shared model.
                _eventAggregator.PublishOnUIThread(new Export3DPDFMessage(model.SaveFilePath));
            }
        }

        public void Export3MFDialog()
        {
            ThreeMFExportModel model = new ThreeMFExportModel(_activeDocumentPath);
            // Formats without a dedicated message share OpenExportModelDialog, which receives the
            // model and the resource key for its title.
            OpenExportModelDialog(model, "Export3MFTitle");
        }

        public void ExportACISDialog()
        {
            ACISExportModel model = new ACISExportModel(_activeDocumentPath);
            OpenExportModelDialog(model, "ExportACISTitle");
        }

        /// <summary>
        /// AutoCAD export uses the inline dialog with the flag false and publishes its own
        /// ExportAutoCADMessage on confirmation.
        /// </summary>
        public void ExportAutoCADDialog()
        {
            AutoCADExportModel model = new AutoCADExportModel(_activeDocumentPath);
            if (_windowManager.ShowDialog(new ExportViewModel(_windowManager, _eventAggregator, model, false)
            {
                DisplayName = $"{Application.Current.TryFindResource("ExportAutoCADTitle")} - {((IHaveDisplayName)WorkspaceViewModel.ActiveItem).DisplayName}"
            }) == true)
            {
                _eventAggregator.PublishOnUIThread(new ExportAutoCADMessage(model.SaveFilePath));
            }
        }

        public void ExportFBXDialog()
        {
            FBXExportModel model = new FBXExportModel(_activeDocumentPath);
            OpenExportModelDialog(model, "ExportFBXTitle");
        }

        public void ExportGlTFDialog()
        {
            GlTFExportModel model = new GlTFExportModel(_activeDocumentPath);
            OpenExportModelDialog(model, "ExportGlTFTitle");
        }

        /// <summary>
        /// HSF export follows the same inline pattern as AutoCAD, with the flag false and a
        /// dedicated ExportHSFMessage.
        /// </summary>
        public void ExportHSFDialog()
        {
            HSFExportModel model = new HSFExportModel(_activeDocumentPath);
            if (_windowManager.ShowDialog(new ExportViewModel(_windowManager, _eventAggregator, model, false)
            {
                DisplayName = $"{Application.Current.TryFindResource("ExportHSFTitle")} - {((IHaveDisplayName)WorkspaceViewModel.ActiveItem).DisplayName}"
            }) == true)
            {
                _eventAggregator.PublishOnUIThread(new ExportHSFMessage(model.SaveFilePath));
            }
        }

        public void ExportHTMLDialog()
        {
            HTMLExportModel model = new HTMLExportModel(_activeDocumentPath);
            OpenExportModelDialog(model, "ExportHTMLTitle");
        }

        public void ExportIGESDialog()
        {
            IGESExportModel model = new IGESExportModel(_activeDocumentPath);
            OpenExportModelDialog(model, "ExportIGESTitle");
        }

        public void ExportJTDialog()
        {
            JTExportModel model = new JTExportModel(_activeDocumentPath);
            OpenExportModelDialog(model, "ExportJTTitle");
        }

        public void ExportOBJDialog()
        {
            OBJExportModel model = new OBJExportModel(_activeDocumentPath);
            OpenExportModelDialog(model, "ExportOBJTitle");
        }

        public void ExportParasolidDialog()
        {
            ParasolidExportModel model = new ParasolidExportModel(_activeDocumentPath);
            OpenExportModelDialog(model, "ExportParasolidTitle");
        }

        /// <summary>
        /// PRC export follows the same inline pattern as 3D PDF, with the flag true and a dedicated
        /// ExportPRCMessage.
        /// </summary>
        public void ExportPRCDialog()
        {
            PRCExportModel model = new PRCExportModel(_activeDocumentPath);
            if (_windowManager.ShowDialog(new ExportViewModel(_windowManager, _eventAggregator, model, true)
            {
                DisplayName = $"{Application.Current.TryFindResource("ExportPRCTitle")} - {((IHaveDisplayName)WorkspaceViewModel.ActiveItem).DisplayName}"
            }) == true)
            {
                _eventAggregator.PublishOnUIThread(new ExportPRCMessage(model.SaveFilePath));
            }
        }

        public void ExportSTEPDialog()
        {
            STEPExportModel model = new STEPExportModel(_activeDocumentPath);
            OpenExportModelDialog(model, "ExportSTEPTitle");
        }

        public void ExportSTLDialog()
        {
            STLExportModel model = new STLExportModel(_activeDocumentPath);
            OpenExportModelDialog(model, "ExportSTLTitle");
        }

        public void ExportVRMLDialog()
        {
            VRMLExportModel model = new VRMLExportModel(_activeDocumentPath);
            OpenExportModelDialog(model, "ExportVRMLTitle");
        }

        public void ExportU3DDialog()
        {
            U3DExportModel model = new U3DExportModel(_activeDocumentPath);
            OpenExportModelDialog(model, "ExportU3DTitle");
        }

        public void ConvertDialog()
        {
            // Delegates to HandleConvertFiles with a one-element array.
            HandleConvertFiles(new string[] { string.Empty });
        }

        public async void EmailDocument()
        {
            // Delegates to EmailFile. Nothing is awaited here.
            EmailFile();
        }

        public void PrintDocument()
        {
            // The print actions differ only in the PrintType they send; the handlers of
            // PrintMessage do the actual work.
            _eventAggregator.PublishOnUIThread(new PrintMessage(PrintMessage.PrintType.PrintDocument));
        }

        public void NewSnapshot()
        {
            // The snapshot actions differ only in SnapshotType: NewSnapshot here and
            // CopyToClipboard below.
            _eventAggregator.PublishOnUIThread(new SnapshotMessage(SnapshotMessage.SnapshotType.NewSnapshot));
        }

        public void CopyScreenshotToClipboard()
        {
            _eventAggregator.PublishOnUIThread(new SnapshotMessage(SnapshotMessage.SnapshotType.CopyToClipboard));
        }

        public void PrintRegion()
        {
            _eventAggregator.PublishOnUIThread(new PrintMessage(PrintMessage.PrintType.PrintRegion));
        }

        public void PrintPreviewDialog()
        {
            _eventAggregator.PublishOnUIThread(new PrintMessage(PrintMessage.PrintType.PrintPreview));
        }

        public void ToggleFullScreen()
        {
            // Toggles between Normal and FullScreen. Any mode other than Normal, OnlyGraphics
            // included, goes to Normal: FullScreen goes to Normal, OnlyGraphics goes to Normal,
            // and Normal goes to FullScreen.
            ScreenMode = ApplicationProperties.CurrentScreenMode == ScreenMode.Normal ? ScreenMode.FullScreen : ScreenMode.Normal;
        }

        /// <summary>
        /// Entering Presentation stores the current mode in maximizedScreenMode, and leaving Presentation restores
        /// it. For example, FullScreen goes to Presentation and back to FullScreen. Normal goes to
        /// Presentation and back to Normal.
        /// </summary>
        public void ToggleOnlyGraphics()
        {
            // maximizedScreenMode is not overwritten while already in Presentation, so toggling out returns to the
            // mode that was active before Presentation.
            if (ApplicationProperties.CurrentScreenMode != ScreenMode.OnlyGraphics)
            {
                maximizedScreenMode = ApplicationProperties.CurrentScreenMode;
            }

            // Setting ScreenMode changes the mode; the check reads
            // ApplicationProperties.CurrentScreenMode as it was before this assignment.
            ScreenMode = ApplicationProperties.CurrentScreenMode == ScreenMode.OnlyGraphics ? maximizedScreenMode : ScreenMode.OnlyGraphics;
        }

        public void Output()
        {
            // Sends the current IsOutputVisible value as a one-entry update, so only the Output
            // panel is affected and other panel states are left alone.
            Dictionary<UpdatePanelVisibilityMessage.PanelType, bool> updateDictionary =
                new Dictionary<UpdatePanelVisibilityMessage.PanelType, bool>()
            {
                { UpdatePanelVisibilityMessage.PanelType.Output, IsOutputVisible },
            };

            var viewerViewModel = WorkspaceViewModel.ActiveItem as ViewerViewModel;
            // This does nothing when the active workspace item is not a ViewerViewModel, for
            // example when no document is open.
            viewerViewModel?.UpdatePanelsVisibility(updateDictionary);
        }

        public void ErrorsAndWarnings()
        {
            // Same one-entry pattern as Output, carrying the current
            // IsErrorsAndWarningsListVisible value.
            Dictionary<UpdatePanelVisibilityMessage.PanelType, bool> updateDictionary =
                new Dictionary<UpdatePanelVisibilityMessage.PanelType, bool>
                {
                    { UpdatePanelVisibilityMessage.PanelType.ErrorsAndWarnings, IsErrorsAndWarningsListVisible },
                };

            var viewerViewModel = WorkspaceViewModel.ActiveItem as ViewerViewModel;
            viewerViewModel?.UpdatePanelsVisibility(updateDictionary);
        }

        public void Console()
        {
            // Same one-entry pattern as Output, carrying the current IsConsoleVisible value.
            Dictionary<UpdatePanelVisibilityMessage.PanelType, bool> updateDictionary =
                new Dictionary<UpdatePanelVisibilityMessage.PanelType, bool>
                {
                    { UpdatePanelVisibilityMessage.PanelType.Console, IsConsoleVisible },
                };

            var viewerViewModel = WorkspaceViewModel.ActiveItem as ViewerViewModel;
            viewerViewModel?.UpdatePanelsVisibility(updateDictionary);
        }

        public void ResetViewerLayout()
        {
            _eventAggregator.PublishOnUIThread(new ResetViewerLayoutMessage());
        }

        public void Activation()
        {
            // Activation opens the settings view on its Manage page through a message instead of
            // showing a dialog here.
            _eventAggregator.PublishOnUIThread(new SettingsPageMessage(SettingsPageMessage.SettingsPage.Manage));
        }

        public void BorrowLicense()
        {
            string licenseDescription;
            string borrowCaption;
            string borrowMessage;
            string borrowError;
            // The dialog is bounded by ISCommon.MaxBorrowDays, and its title comes from a
            // localized resource.
            var vm = new BorrowLicenseDialogViewModel(ISCommon.MaxBorrowDays)
            {
                DisplayName = Application.Current.TryFindResource("BorrowLicenseDialogTitle").ToString()
            };

            var result = _windowManager.ShowDialog(vm);
            if (result == true)
            {
                int vendorErrorNum;
                // The borrow call returns a status plus a vendor error number through the out
                // parameter, which is used only on failure.
                var borrowStatus = ProductState.BorrowLicense(vm.NumberOfDays, out vendorErrorNum);
                if (borrowStatus == LicenseStatus.Successful)
                {
                    borrowCaption = Application.Current.TryFindResource("Success").ToString();
                    borrowMessage = Application.Current.TryFindResource("BorrowLicenseSuccessMessage").ToString();

                    _messageBoxManager.Show(borrowMessage, borrowCaption, MessageBoxButton.OK,
                        MessageBoxImage.Information, null, false);

                    // After a successful borrow, LicenseStatusChangedMessage is published so
                    // listeners refresh their license state.
                    _eventAggregator.PublishOnUIThread(new LicenseStatusChangedMessage());
                }
                else
                {
                    borrowError = Application.Current.TryFindResource("BorrowLicenseErrorTitle").ToString();
                    // A vendor error number of zero is passed as null, so the description omits
                    // the vendor code. A nonzero number such as 7 is passed as the string "7".
                    licenseDescription = LicenseUtilities.GetStatusDescription(borrowStatus,
                        vendorErrorNum != 0 ? vendorErrorNum.ToString() : null);

                    _messageBoxManager.Show(licenseDescription, borrowError, MessageBoxButton.OK,
                        MessageBoxImage.Error, null, false);
                }
            }
        }
        #endregion
    }
}
