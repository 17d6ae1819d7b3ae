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
using SpinFire.Common.Constants;
using SpinFire.Common.Contrib;
using SpinFire.Common.Enums;
using SpinFire.Common.ExtensionMethods;
using SpinFire.Common.Interfaces;
using SpinFire.Common.Messages;
using SpinFire.Common.Messages.Export;
using SpinFire.Common.Messages.Scripting;
using SpinFire.Common.Models;
using SpinFire.Common.Properties;
using SpinFire.Common.Utilities;
using SpinFire.Common.Utilities.ApplicationProperties;
using SpinFire.Common.ViewModels;
using SpinFire.Common.Win32Api;
using SpinFire.Common.Win32Api.OpenFileDialog;
using SpinFire.Controls.FileFolderPicker;
using SpinFire.Graphics.Engine;
using SpinFire.Graphics.Enums.Engine;
using SpinFire.Graphics.Events.Graphics.Model;
using SpinFire.Graphics.Models.Graphics.Selection;
using SpinFire.Graphics.Options;
using SpinFire.Graphics.Options.Template;
using SpinFire.Graphics.Providers;
using SpinFire.Graphics.Utilities.Camera;
using SpinFire.Home.Interfaces;
using SpinFire.Home.Messages;
using SpinFire.Home.ViewModels;
using SpinFire.Jaws.Entities.Model;
using SpinFire.Jaws.Facades;
using SpinFire.License;
using SpinFire.Messages;
using SpinFire.Models;
using SpinFire.Options.Specific;
using SpinFire.Properties;
using SpinFire.Scripting.Messages;
using SpinFire.Texture.Model;
using SpinFire.Ticket;
using SpinFire.UI.Graphics.Enums;
using SpinFire.UI.Graphics.Enums.Graphics;
using SpinFire.UI.Graphics.Helpers;
using SpinFire.UI.Graphics.Messages;
using SpinFire.UI.Graphics.Models.Export;
using SpinFire.UI.Graphics.Utilities;
using SpinFire.UI.Graphics.Utilities.ClipPlane;
using SpinFire.UI.Monitoring.Enums;
using SpinFire.UI.Monitoring.Messages;
using SpinFire.UI.Options;
using SpinFire.UI.Resources.Extensions;
using SpinFire.UI.Resources.Utilities;
using SpinFire.Utilities;
using SpinFire.Views;
using SpinFire.Workspace.Messages;
using SpinFire.Workspace.Models;
using SpinFire.Workspace.Models.State;
using SpinFire.Workspace.Models.State.ViewerState;
using SpinFire.Workspace.ViewModels;
using Brushes = System.Windows.Media.Brushes;
using Color = System.Windows.Media.Color;
using MessageBox = System.Windows.MessageBox;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MessageBoxImage = System.Windows.MessageBoxImage;
using MessageBoxResult = System.Windows.MessageBoxResult;
using MessageBoxSettings = SpinFire.Options.Specific.MessageBoxSettings;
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
        /// Shutdown runs only when deactivation closes the screen. A plain deactivation skips it.
        /// </summary>
        protected override void OnDeactivate(bool close)
        {
            if (close)
            {
                dg.Shutdown();
            }
            base.OnDeactivate(close);
        }

        void IMainWindow.EmailSupport()
        {
            EmailSupport();
        }

        void IMainWindow.OpenFile(bool loadOnlyAssemblyTree)
        {
            OpenFile(loadOnlyAssemblyTree);
        }

        void IMainWindow.OpenFile(string directory)
        {
            OpenFile(directory);
        }

        /// <summary>
        /// A null ee is treated as false. Floating license settings are applied only when the
        /// dialog returns true; a false or null result leaves them unchanged. The dialog view model
        /// is disposed once the dialog closes.
        /// </summary>
        public void LoginSettings()
        {
            using (var dialogViewModel = new LoginSettingsDialogViewModel(ty, ee ?? false))
            {
                if (bv.ShowDialog(dialogViewModel, null, null) == true)
                {
                    SetFloatingLicenseSettings();
                }
            }
        }

        /// <summary>
        /// The logout message goes out before the local login state is cleared.
        /// </summary>
        public void Logout()
        {
            ty.PublishOnUIThread(new LogoutMessage());
            
            SetLoggedIn(false);

            LoggedUserName = null;
            IsConnected = false;
            IsVisualize = false;
        }

        public static void HelpDialog()
        {
            ProcessUtilities.LaunchDefaultProcess(ApplicationProperties.HelpDocumentationUri.ToString());
        }

        public static void ActivationInformation()
        {
            ProcessUtilities.LaunchDefaultProcess(ApplicationProperties.ActivationInformationUri.ToString());
        }

        /// <summary>
        /// The first-start flag is cleared and saved after the dialog closes, whatever result it
        /// returns.
        /// </summary>
        public void Telemetry()
        {
            bv.ShowDialog(new TelemetryViewModel());
            TelemetrySettings.Default.FirstStartup_11_10_2 = false;
            TelemetrySettings.Default.Save();
        }

        /// <summary>
        /// With eh null or empty, the login settings dialog opens instead of the menu. The menu
        /// opens only when the clicked element has its own ContextMenu.
        /// </summary>
        public void OpenContextMenu(RoutedEventArgs eventArgs)
        {
            if (string.IsNullOrEmpty(eh))
            {
                LoginSettings();
            }
            else if (eventArgs.OriginalSource is FrameworkElement frameworkElement && frameworkElement.ContextMenu != null)
            {
                // PlacementTarget is set before IsOpen, so the menu opens next to the clicked
                // element and not at a default position.
                frameworkElement.ContextMenu.PlacementTarget = frameworkElement;
                frameworkElement.ContextMenu.IsOpen = true;
            }
        }

        /// <summary>
        /// Closing the main window goes through the normal window-closing path, including any
        /// closing handlers. Without a main window, nothing happens.
        /// </summary>
        public static void Exit()
        {
            if (Application.Current.MainWindow != null)
            {
                Application.Current.MainWindow.Close();
            }
        }

        /// <summary>
        /// The subject and body are escaped with Uri.EscapeDataString, so spaces, newlines, '&amp;'
        /// and '?' cannot end or split the mailto query. A non-breaking space follows each label's
        /// colon.
        /// </summary>
        public static void EmailSupport()
        {
            var emailSubject = Uri.EscapeDataString("Contoso Support Request");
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
                    ApplicationProperties.GettingStartedSpinFireUri));

            string mailTo = $"mailto:support@contoso.example?subject={emailSubject}&body={emailBody}";
            // Process.Start with a mailto URI is handled by the default mail client registered in
            // the shell.
            Process.Start(mailTo);
        }

        /// <summary>
        /// Flags are checked in a fixed order: OpenWithExistingViewer, then ImportToExistingViewer,
        /// then Low, Balanced, High and Highest. The first one set wins, so Low plus Highest loads
        /// with Low. With no flag set, the files load normally. Each branch waits on Result, so the
        /// caller blocks until the load call finishes.
        /// </summary>
        public static bool LoadFilesWithOptions(
            AvailableOptions options,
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

            return masterInstanceCommunication.LoadFilesToCurrentWorkspace(filePaths).Result;
        }

        /// <summary>
        /// The method does nothing without a main window. It also returns early when the first
        /// added item is a ViewerViewModel. Only selections on the main tab control focus the newly
        /// selected TabItem, and only if it is not focused yet.
        /// </summary>
        public void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (Application.Current.MainWindow != null)
            {
                if (e.AddedItems.Count >= 1 && e.AddedItems[0] is ViewerViewModel)
                {
                    return;
                }

                if (sender == dp.MainTabControl && e.AddedItems.Count >= 1)
                {
                    if (e.AddedItems[0] is TabItem tabItem && !tabItem.IsFocused)
                    {
                        tabItem.Focus();
                    }
                }
            }
        }

        public void OnKeyDown(KeyEventArgs e)
        {
            OnKeyHandler(e.Key, e.IsRepeat);
        }

        /// <summary>
        /// Focus is only moved for a window that is visible, not minimized and currently active.
        /// </summary>
        public void SetKeyboardFocusToViewer(Window window, EventArgs e)
        {
            if (window == null
                || window.WindowState == WindowState.Minimized
                || !window.IsActive)
            {
                return;
            }

            if (dy && bf.WorkspaceInfoViewModel.HasActiveDocument)
            {
                var key = new Action(() =>
                {
                    var activeViewer = WorkspaceViewModel.ActiveItem as ViewerViewModel;
                    if (activeViewer != null)
                    {
                        ty.PublishOnUIThread(new SetKeyboardFocusOnViewerMessage(
                                activeViewer.ViewID));
                    }
                });
                // Background priority lets pending input and layout work run before the focus
                // request. The active viewer is looked up when the action runs, not when it is
                // queued, so a tab switch in between targets the new viewer.
                Application.Current.Dispatcher.InvokeAsync(key, System.Windows.Threading.DispatcherPriority.Background);
            }
        }

        /// <summary>
        /// A true em swallows exactly one activation: focus is not moved that time, and em is reset
        /// so the next activation moves focus again.
        /// </summary>
        public void OnActivated(Window window, EventArgs e)
        {
            if (em == false)
            {
                SetKeyboardFocusToViewer(window, e);
            }
            else
            {
                em = false;
            }
        }

        /// <summary>
        /// Scripts are handled first, and changed files are saved only if that step succeeds.
        /// Closing is cancelled when either step reports false.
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
        /// ej is used when only the assembly tree is loaded and ei otherwise. A null or empty
        /// result means the picker was cancelled and nothing is opened.
        /// </summary>
        public void OpenFile(bool loadOnlyAssemblyTree)
        {
            string fileToOpen = FileFolderPicker.OpenFile(null, null,
                loadOnlyAssemblyTree ? ej : ei);

            if (!string.IsNullOrEmpty(fileToOpen))
            {
                ty.PublishOnUIThread(
                    new OpenFileMessage(fileToOpen, loadOnlyAssemblyTree));
            }
        }

        public void OpenFile(string directory)
        {
            string fileToOpen = FileFolderPicker.OpenFile(null, directory,
                ei);

            if (!string.IsNullOrEmpty(fileToOpen))
            {
                ty.PublishOnUIThread(new OpenFileMessage(fileToOpen));
            }
        }

        /// <summary>
        /// A preset open always loads the full model, never just the assembly tree.
        /// </summary>
        public void OpenWithPreset(OpenFileMessage.PerformanceMode presetMode)
        {
             string fileToOpen = FileFolderPicker.OpenFile(null, null,
                ei);

            if (!string.IsNullOrEmpty(fileToOpen))
            {
                ty.PublishOnUIThread(
                    new OpenFileMessage(fileToOpen, false, null, null, null, null, null, false, presetMode, null));
            }
        }

        public void ImportFile()
        {
            string[] filesToImport = FileFolderPicker.OpenFiles(null, null,
                ei);

            // Only a null result counts as cancelled. A non-null array is passed on as is.
            if (filesToImport != null)
            {
                ty.PublishOnUIThread(new ImportFilesMessage(filesToImport));
            }
        }

        public void CloseDocument()
        {
            // The stop-script message is published on the current thread before the close message,
            // so a running script is stopped before the document goes away.
            ty.PublishOnCurrentThread(new StopPythonNETScriptMessage());
            ty.PublishOnUIThread(new CloseActiveDocumentMessage());
        }

        public void CloseAllDocuments()
        {
            // The same order applies as for a single document: scripts stop first, then every
            // document closes.
            ty.PublishOnCurrentThread(new StopPythonNETScriptMessage());
            ty.PublishOnUIThread(new CloseAllDocumentsMessage());
        }

        public void ExportImageDialog()
        {
            ty.PublishOnUIThread(new ExportImageMessage());
        }

        public void ExportHardcopyDialog()
        {
            ty.PublishOnUIThread(new ExportHardcopyMessage());
        }

        public void ExportPartsListDialog()
        {
            ty.PublishOnUIThread(new ExportPartsListMessage());
        }

        /// <summary>
        /// The title uses the active item's display name, so an active item implementing
        /// IHaveDisplayName is required. A null ActiveItem throws here.
        /// </summary>
        public void Export3DPDFDialog()
        {
            PDF3DExportModel model = new PDF3DExportModel(dt);
            if (bv.ShowDialog(new ExportViewModel(bv, ty, model, true)
            {
                DisplayName = $"{Application.Current.TryFindResource("Export3DPDFTitle")} - {((IHaveDisplayName)WorkspaceViewModel.ActiveItem).DisplayName}"
            }) == true)
            {
                // The export message is sent only when the dialog returns true, and it carries the
                // path chosen in the dialog.
                ty.PublishOnUIThread(new Export3DPDFMessage(model.SaveFilePath));
            }
        }

        public void Export3MFDialog()
        {
            ThreeMFExportModel model = new ThreeMFExportModel(dt);
            OpenExportModelDialog(model, "Export3MFTitle");
        }

        public void ExportACISDialog()
        {
            ACISExportModel model = new ACISExportModel(dt);
            OpenExportModelDialog(model, "ExportACISTitle");
        }

        /// <summary>
        /// The dialog is built with false here, unlike the 3D PDF and PRC dialogs, which pass true.
        /// </summary>
        public void ExportAutoCADDialog()
        {
            AutoCADExportModel model = new AutoCADExportModel(dt);
            if (bv.ShowDialog(new ExportViewModel(bv, ty, model, false)
            {
                DisplayName = $"{Application.Current.TryFindResource("ExportAutoCADTitle")} - {((IHaveDisplayName)WorkspaceViewModel.ActiveItem).DisplayName}"
            }) == true)
            {
                ty.PublishOnUIThread(new ExportAutoCADMessage(model.SaveFilePath));
            }
        }

        public void ExportFBXDialog()
        {
            FBXExportModel model = new FBXExportModel(dt);
            OpenExportModelDialog(model, "ExportFBXTitle");
        }

        public void ExportGlTFDialog()
        {
            GlTFExportModel model = new GlTFExportModel(dt);
            OpenExportModelDialog(model, "ExportGlTFTitle");
        }

        public void ExportHSFDialog()
        {
            HSFExportModel model = new HSFExportModel(dt);
            if (bv.ShowDialog(new ExportViewModel(bv, ty, model, false)
            {
                DisplayName = $"{Application.Current.TryFindResource("ExportHSFTitle")} - {((IHaveDisplayName)WorkspaceViewModel.ActiveItem).DisplayName}"
            }) == true)
            {
                ty.PublishOnUIThread(new ExportHSFMessage(model.SaveFilePath));
            }
        }

        public void ExportHTMLDialog()
        {
            HTMLExportModel model = new HTMLExportModel(dt);
            OpenExportModelDialog(model, "ExportHTMLTitle");
        }

        public void ExportIGESDialog()
        {
            IGESExportModel model = new IGESExportModel(dt);
            OpenExportModelDialog(model, "ExportIGESTitle");
        }

        public void ExportJTDialog()
        {
            JTExportModel model = new JTExportModel(dt);
            OpenExportModelDialog(model, "ExportJTTitle");
        }

        public void ExportOBJDialog()
        {
            OBJExportModel model = new OBJExportModel(dt);
            OpenExportModelDialog(model, "ExportOBJTitle");
        }

        public void ExportParasolidDialog()
        {
            ParasolidExportModel model = new ParasolidExportModel(dt);
            OpenExportModelDialog(model, "ExportParasolidTitle");
        }

        public void ExportPRCDialog()
        {
            PRCExportModel model = new PRCExportModel(dt);
            if (bv.ShowDialog(new ExportViewModel(bv, ty, model, true)
            {
                DisplayName = $"{Application.Current.TryFindResource("ExportPRCTitle")} - {((IHaveDisplayName)WorkspaceViewModel.ActiveItem).DisplayName}"
            }) == true)
            {
                ty.PublishOnUIThread(new ExportPRCMessage(model.SaveFilePath));
            }
        }

        public void ExportSTEPDialog()
        {
            STEPExportModel model = new STEPExportModel(dt);
            OpenExportModelDialog(model, "ExportSTEPTitle");
        }

        public void ExportSTLDialog()
        {
            STLExportModel model = new STLExportModel(dt);
            OpenExportModelDialog(model, "ExportSTLTitle");
        }

        public void ExportVRMLDialog()
        {
            VRMLExportModel model = new VRMLExportModel(dt);
            OpenExportModelDialog(model, "ExportVRMLTitle");
        }

        public void ExportU3DDialog()
        {
            U3DExportModel model = new U3DExportModel(dt);
            OpenExportModelDialog(model, "ExportU3DTitle");
        }

        public void ConvertDialog()
        {
            ConvertFiles(new string[] { string.Empty });
        }

        /// <summary>
        /// The document path is awaited first because the document may need saving before a path
        /// exists.
        /// </summary>
        public async void EmailDocument()
        {
            var document = WorkspaceViewModel.WorkspaceInfoViewModel.ActiveDocument;
            string path = await GetDocumentPathAndSaveIfNeeded(document);

            ty.PublishOnUIThread(new EmailDocumentMessage(path));
        }

        public void PrintDocument()
        {
            ty.PublishOnUIThread(new PrintMessage(PrintMessage.PrintType.FullView));
        }

        public void NewSnapshot()
        {
            ty.PublishOnUIThread(new SnapshotMessage(SnapshotMessage.SnapshotType.Normal));
        }

        public void CopyScreenshotToClipboard()
        {
            ty.PublishOnUIThread(new SnapshotMessage(SnapshotMessage.SnapshotType.ScreenshotToClipboard));
        }

        public void PrintRegion()
        {
            ty.PublishOnUIThread(new PrintMessage(PrintMessage.PrintType.Selection));
        }

        public void PrintPreviewDialog()
        {
            ty.PublishOnUIThread(new PrintMessage(PrintMessage.PrintType.Preview));
        }

        /// <summary>
        /// Any mode other than Normal, including Presentation, switches to Normal.
        /// </summary>
        public void ToggleFullScreen()
        {
            ScreenMode = ApplicationProperties.CurrentScreenMode == ScreenMode.Normal ? ScreenMode.FullScreen : ScreenMode.Normal;
        }

        /// <summary>
        /// Entering Presentation stores the current mode in ek, and leaving Presentation restores
        /// it. For example, FullScreen goes to Presentation and back to FullScreen. Normal goes to
        /// Presentation and back to Normal.
        /// </summary>
        public void ToggleOnlyGraphics()
        {
            // ek is not overwritten while already in Presentation, so toggling out returns to the
            // mode that was active before Presentation.
            if (ApplicationProperties.CurrentScreenMode != ScreenMode.Presentation)
            {
                ek = ApplicationProperties.CurrentScreenMode;
            }

            ScreenMode = ApplicationProperties.CurrentScreenMode == ScreenMode.Presentation ? ek : ScreenMode.Presentation;
        }

        /// <summary>
        /// Only the Output entry is sent, so other panels keep their state. The value comes from
        /// IsOutputVisible at call time. Without an active viewer, nothing happens.
        /// </summary>
        public void Output()
        {
            Dictionary<UpdatePanelVisibilityMessage.PanelType, bool> updateDictionary =
                new Dictionary<UpdatePanelVisibilityMessage.PanelType, bool>()
            {
                { UpdatePanelVisibilityMessage.PanelType.Output, IsOutputVisible },
            };

            var viewerViewModel = WorkspaceViewModel.ActiveItem as ViewerViewModel;
            viewerViewModel?.UpdatePanelsVisibility(updateDictionary);
        }

        /// <summary>
        /// Only the errors and warnings entry is sent, using the current
        /// IsErrorsAndWarningsListVisible value. Without an active viewer, nothing happens.
        /// </summary>
        public void ErrorsAndWarnings()
        {
            Dictionary<UpdatePanelVisibilityMessage.PanelType, bool> updateDictionary =
                new Dictionary<UpdatePanelVisibilityMessage.PanelType, bool>
                {
                    { UpdatePanelVisibilityMessage.PanelType.ErrorsAndWarnings, IsErrorsAndWarningsListVisible },
                };

            var viewerViewModel = WorkspaceViewModel.ActiveItem as ViewerViewModel;
            viewerViewModel?.UpdatePanelsVisibility(updateDictionary);
        }

        /// <summary>
        /// Only the console entry is sent, using the current IsConsoleVisible value. Without an
        /// active viewer, nothing happens.
        /// </summary>
        public void Console()
        {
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
            ty.PublishOnUIThread(new ResetViewerLayoutMessage());
        }

        public void Activation()
        {
            ty.PublishOnUIThread(new SettingsPageMessage(SettingsPageMessage.SettingsPage.Activation));
        }

        /// <summary>
        /// Every selected category must exist as &lt;name&gt;.xml in the extracted folder before
        /// any is imported. If one is missing, nothing is imported and no message is shown.
        /// Selected categories map to option files as follows: colours to ColorMap, camera
        /// projection to CameraProjection, export to ExportSetup, general to General, plane tools
        /// to ClipPlaneSetup, scripts to ScriptsSetup, viewer to ViewerOptions.
        /// </summary>
        public async void ImportSettings()
        {
            var imports = new Dictionary<string, bool>
            {
                 { Resources.ImportColors, true },
                 { Resources.ImportCameraProjection, true },
                 { Resources.ImportExportSetup, true },
                 { Resources.ImportGeneralOptions, true },
                 { Resources.ImportPlaneTools, true },
                 { Resources.ImportScriptsSetup, true },
                 { Resources.ImportViewerOptions, true },
            };

            var viewModel = new ImportSettingsViewModel(imports)
            {
                DisplayName = Resources.ImportSettingsDialogTitle
            };

            var result = bv.ShowDialog(viewModel);
            if (result == true)
            {
                var dialog = new OpenFileDialog()
                {
                    Multiselect = false,
                    Title = Resources.ImportSettingsDialogTitle,
                    Filter = Resources.ImportSettingsFilter
                };

                if (FileUtilities.UserGivenFile(dialog))
                {
                    var filesToImport = new List<string>();
                    if (viewModel.ImportColors) { filesToImport.Add(OptionConstants.ColorMap); }
                    if (viewModel.DefaultCameraProjection) { filesToImport.Add(OptionConstants.CameraProjection); }
                    if (viewModel.ImportExport) { filesToImport.Add(OptionConstants.ExportSetup); }
                    if (viewModel.ImportGeneralOptions) { filesToImport.Add(OptionConstants.General); }
                    if (viewModel.ImportPlaneTools) { filesToImport.Add(OptionConstants.ClipPlaneSetup); }
                    if (viewModel.ImportScriptsSetup) { filesToImport.Add(OptionConstants.ScriptsSetup); }
                    if (viewModel.ImportViewer) { filesToImport.Add(OptionConstants.ViewerOptions); }

                    var sourcePath = dialog.FileName;
                    DirectoryLocation destinationDirectoryLocation =
                        GraphicsOptionProvider.GetDirectoryLocationFromDirectoryType(OptionDirectoryType.User);
                    // A locked source file stops the import before anything is extracted or
                    // written.
                    if (FileUtilities.IsFileLocked(sourcePath))
                    {
                        dd.Show(Resources.FileInUseMessage, Resources.MessageBoxCaption,
                            MessageBoxButton.OK,
                            MessageBoxImage.Warning, null, false);
                        return;
                    }

                    bool isNetworkPath = FileUtilities.IsNetworkPath(sourcePath);
                    string sourcedFile = null;
                    // A network path never reaches extraction; it goes straight to the import
                    // error message. A local archive is extracted under the user TargetDirectory.
                    if (!isNetworkPath && TryExtractZip(sourcePath, destinationDirectoryLocation.TargetDirectory,
                        dialog.SafeFileName, out sourcedFile))
                    {
                        bool doImport = true;
                        // The loop does not stop at the first missing file, but a single miss is
                        // enough to block the whole import.
                        for (int i = 0; i < filesToImport.Count; i++)
                        {
                            string fileName = filesToImport[i];
                            if (!File.Exists(Path.Combine(sourcedFile, fileName + ".xml")))
                            {
                                doImport = false;
                            }
                        }

                        if (doImport)
                        {
                            foreach (string fileName in filesToImport)
                            {
                                SpinFireOptions.ImportOptions(sourcedFile, Path.Combine
                                (destinationDirectoryLocation.SaveDirectory, fileName + ".xml"),
                                    GraphicsOptionProvider.GetGraphicsOptions(fileName),
                                    destinationDirectoryLocation.TargetDirectory + destinationDirectoryLocation.UserID);
                            }

                            ty.PublishOnUIThread(
                                new ExtensionMethods.SendOnodeAllSettingsMessage(
                                    filesToImport, destinationDirectoryLocation.TargetDirectory));

                            // The refresh and script-setup messages and the redline state update
                            // are grouped in one dispatcher call, so they run together after all
                            // option files are written.
                            DispatcherIndicator.ExecuteOnDispatcher(() =>
                            {
                                ty.PublishOnUIThread(new RefreshSettingsMessage
                                {
                                    RefreshType = RefreshSettingsMessage.Type.ImportSettings
                                });
                                ty.PublishOnUIThread(new RefreshScriptSetup());
                                WorkspaceUtilities.SetCurrentRedLineState();
                            });
                            ty.PublishOnUIThread(new IdleDetectionMessage
                                {IdleDetectionMode = IdleDetectionMode.IdleDetectionMode0});
                        }
                    }
                    else
                    {
                        dd.Show(Resources.ExportImportErrorMessage,
                            Resources.MessageBoxCaption, MessageBoxButton.OK,
                            MessageBoxImage.Warning, null, false);
                    }

                    if (isNetworkPath && Directory.Exists(sourcedFile))
                    {
                        Directory.Delete(sourcedFile, true);
                    }
                }
            }
        }

        /// <summary>
        /// The export file is named from the user name and the current time. '/' and ':' are
        /// replaced with '.' because Windows does not allow them in file names.
        /// </summary>
        public async void ExportSettings()
        {
            var exports = new Dictionary<string, bool>
            {
                 { Resources.ImportColors, true },
                 { Resources.ImportCameraProjection, true },
                 { Resources.ImportScriptsSetup, true },
                 { Resources.ImportExportSetup, true },
                 { Resources.ImportGeneralOptions, true },
                 { Resources.ImportPlaneTools, true },
                 { Resources.ImportViewerOptions, true }
            };

            var dialogViewModel = new ExportSettingsViewModel(exports)
            {
                DisplayName = Resources.ExportSettingsDialogTitle
            };

            var result = bv.ShowDialog(dialogViewModel);
            if (result == true)
            {
                var saveDlg = new SaveFileDialog()
                {
                    Title = Resources.ExportSettingsDialogTitle,
                    Filter = Resources.ExportSettingsFilter,
                    AddExtension = false,
                    CheckPathExists = true,
                    FileName = string.Format(Resources.ExportSettingsNameFormat, SessionManager.UserName,
                        DateTime.Now.ToString(Resources.DatetimeFormat).Replace('/', '.').Replace(':', '.'))
                };

                // Process save file dialog box results
                if (FileUtilities.UserGivenFile(saveDlg))
                {
                    var filesToImport = new List<string>();
                    if (dialogViewModel.ExportColors) { filesToImport.Add(OptionConstants.ColorMap); }
                    if (dialogViewModel.ExportCameraProjection) { filesToImport.Add(OptionConstants.CameraProjection); }
                    if (dialogViewModel.ExportExport) { filesToImport.Add(OptionConstants.ExportSetup); }
                    if (dialogViewModel.ExportGeneralOptions) { filesToImport.Add(OptionConstants.General); }
                    if (dialogViewModel.ExportPlaneTools) { filesToImport.Add(OptionConstants.ClipPlaneSetup); }
                    if (dialogViewModel.ExportScriptsSetup) { filesToImport.Add(OptionConstants.ScriptsSetup); }
                    if (dialogViewModel.ExportViewerOptions) { filesToImport.Add(OptionConstants.ViewerOptions); }

                    // A locked target file stops the export before any archive is written.
                    if (FileUtilities.IsFileLocked(saveDlg.FileName))
                    {
                        dd.Show(Resources.FileInUseMessage, Resources.MessageBoxCaption,
                            MessageBoxButton.OK,
                            MessageBoxImage.Warning, null, false);
                        return;
                    }

                    bool isNetworkPath = FileUtilities.IsNetworkPath(saveDlg.FileName);
                    // A network destination never reaches archive creation and shows the export
                    // error message instead.
                    if (!isNetworkPath &&
                        TryCreateZip(SpinFireOptions.GetUserOptionsDirPath(), saveDlg.FileName, filesToImport,
                            out var sourcedFile))
                    {
                        var infoMessage = string.Format(Resources.ExportSuccessMessage, saveDlg.FileName);
                        var infoTitle = Resources.ExportSettingsDialogTitle;
                        dd.Show(infoMessage, infoTitle, MessageBoxButton.OK,
                            MessageBoxImage.Information, null, false);
                        // After the success message, every file in the directory holding
                        // sourcedFile is deleted. Only files at the top level are removed;
                        // subfolders stay.
                        foreach (var each in new FileInfo(sourcedFile).Directory.GetFiles("*.*"))
                            each.Delete();
                    }
                    else
                    {
                        dd.Show(Resources.ExportImportErrorMessage,
                            Resources.MessageBoxCaption, MessageBoxButton.OK,
                            MessageBoxImage.Warning, null, false);
                    }
                }
            }
        }

        /// <summary>
        /// The default button is the negative one, so pressing Enter answers No and keeps the
        /// current options.
        /// </summary>
        public async void ResetSettings()
        {
            string message = string.Format(Resources.ResetOptionsMessage, GraphicsOptionProvider.GetDirectoryLocationFromDirectoryType
                (OptionDirectoryType.User).SaveDirectory, GraphicsOptionProvider.GetDirectoryLocationFromDirectoryType
                (OptionDirectoryType.Application).SaveDirectory);
            string title = Resources.RestoreDefaultOptionsDialogTitle;
            var style = new MessageBoxSettings()
            { 
                DefaultButtonOption = MessageDialogResult.Negative,
                DefaultOption = 1,
            };
            var result = dd.ShowDialog(message, title,
                MessageBoxButton.YesNo, MessageBoxImage.Question, true, style);
            // Anything other than Yes leaves all option files untouched.
            if (result == MessageBoxResult.Yes)
            {
                // The reset runs on a worker thread. The code after the await continues on the
                // calling context, which shows the result and publishes the refresh messages.
                bool success = await Task.Run(() => 
                SpinFireOptions.ResetSystemOptions(Path.Combine(GraphicsOptionProvider.GetDirectoryLocationFromDirectoryType(
                    OptionDirectoryType.Application).TargetDirectory, OptionConstants.Option,
                    GraphicsOptionProvider.GetDirectoryLocationFromDirectoryType
                    (OptionDirectoryType.Application).ApplicationName,
                    GraphicsOptionProvider.GetDirectoryLocationFromDirectoryType
                    (OptionDirectoryType.Application).UserID)));

                message = success ? Resources.SaveOptionsSuccessMessage : Resources.SaveOptionsErrorMessage;
                title = Resources.ResetOptionsDialogTitle;
                dd.Show(message, title, MessageBoxButton.OK,
                success ? MessageBoxImage.Information :
                MessageBoxImage.Warning, null, false);
                if (success)
                {

                    ty.PublishOnUIThread(new SendOnodeSettingsMessage { SettingsType = OptionConstants.ViewerOptions,
                         DirectoryLocation = GraphicsOptionProvider.GetDirectoryLocationFromDirectoryType(OptionDirectoryType.Application)
                         .TargetDirectory });
                    // Global settings are reloaded before the theme is read, so the theme comes
                    // from the reset values.
                    await LoadGlobalSettings
                    (GraphicsOptionProvider.GetDirectoryLocationFromDirectoryType(OptionDirectoryType.Application).TargetDirectory);
                    // A theme value of 0 selects the light theme and any other number selects
                    // dark. A non-numeric value makes int.Parse throw.
                    int currentTheme = int.Parse(ApplicationSettings.SpinFireTheme);
                    ThemeManager.Current.ChangeTheme(Application.Current, currentTheme == 0 ?
                        ApplicationProperties.LightThemeName : ApplicationProperties.DarkThemeName);

                    ty.PublishOnUIThread(new UpdateThemeMessage());
                    ty.PublishOnUIThread(new RefreshSettingsMessage
                        { RefreshType = RefreshSettingsMessage.Type.ResetSettings });
                    ty.PublishOnUIThread(new IdleDetectionMessage
                        { IdleDetectionMode = IdleDetectionMode.IdleDetectionMode0 });
                    ty.PublishOnUIThread(new RefreshScriptSetup());
                    WorkspaceUtilities.SetCurrentRedLineState();
                }
            }
        }

        /// <summary>
        /// The borrow request is sent only if the dialog returns true; cancelling changes nothing.
        /// TryFindResource(...).ToString() throws if a resource key is missing.
        /// </summary>
        public void BorrowLicense()
        {
            string licenseDescription;
            string borrowCaption;
            string borrowMessage;
            string borrowError;
            var vm = new BorrowLicenseDialogViewModel(ApplicationProperties.LicenseManager)
            {
                DisplayName = Application.Current.TryFindResource("BorrowLicenseDialogTitle").ToString()
            };

            var result = bv.ShowDialog(vm);
            if (result == true)
            {
                int vendorErrorNum;
                // vendorErrorNum is only meaningful when the status is not Successful.
                var borrowStatus = ApplicationProperties.BorrowLicense(vm.NumberOfDays, out vendorErrorNum);
                if (borrowStatus == LicenseStatus.Successful)
                {
                    borrowCaption = Application.Current.TryFindResource("Success").ToString();
                    borrowMessage = Application.Current.TryFindResource("BorrowLicenseSuccessMessage").ToString();

                    dd.Show(borrowMessage, borrowCaption, MessageBoxButton.OK,
                        MessageBoxImage.Information, null, false);

                    // A license status change is announced only after a successful borrow.
                    ty.PublishOnUIThread(new LicenseStatusChangedMessage());
                }
                else
                {
                    borrowError = Application.Current.TryFindResource("BorrowLicenseErrorTitle").ToString();
                    // A vendor code of 0 is passed as null, so the description then leaves out the
                    // vendor number.
                    licenseDescription = LicenseUtilities.GetStatusDescription(borrowStatus,
                        vendorErrorNum != 0 ? vendorErrorNum.ToString() : null);

                    dd.Show(licenseDescription, borrowError, MessageBoxButton.OK,
                        MessageBoxImage.Error, null, false);
                }
            }
        }
        #endregion
    }
}
