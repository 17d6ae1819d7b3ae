using Caliburn.Micro;
using SpinFire.Centro.Managers;
using SpinFire.Common.Managers;
using SpinFire.Common.Messages;
using SpinFire.Common.Messages.Export;
using SpinFire.Common.Properties;
using SpinFire.Common.Utilities;
using static SpinFire.Common.Utilities.ApplicationProperties;
using SpinFire.Controls.BusyIndicator;
using SpinFire.Controls.DialogManager;
using SpinFire.Controls.PInvoke;
using SpinFire.Controls.Utilities;
using SpinFire.EventArguments;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Managers;
using SpinFire.Graphics.Models.Export;
using SpinFire.Graphics.Models.Import;
using SpinFire.Home.Interfaces;
using SpinFire.Home.Messages;
using SpinFire.Home.ViewModels;
using SpinFire.IO.Centro.Models.Catalog;
using SpinFire.IO.Centro.Results;
using SpinFire.License;
using SpinFire.Messages;
using SpinFire.Resources;
using SpinFire.Scripting.Messages;
using SpinFire.UI.Graphics.Messages;
using SpinFire.UI.Graphics.Utilities;
using SpinFire.Workspace.Messages;
using SpinFire.Workspace.ViewModels;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Interop;
using Application = System.Windows.Application;
using Key = System.Windows.Input.Key;
using Screen = Caliburn.Micro.Screen;

namespace SpinFire.ViewModels
{
    ///<summary>
    ///  Handles main application window fields and shortcuts.
    ///</summary>
    public partial class MainViewModel : Screen, IMainWindow, IDisposable, IHandle<LicenseStatusChangedMessage>,
        IHandle<QuickAccessToolBarPanelMessage>, IHandle<OpenedFileMessage>, IHandle<WorkspaceMessage>, IHandle<LibraryMessage>,
        IHandle<ClosedActiveDocumentMessage>, IHandle<SettingsPageMessage>, IHandle<FrequencyUpdateChangedMessage>,
        IHandle<RefreshSettingsMessage>, IHandle<SelectedDocumentMessage>, IHandle<UpdateLanguageMessage>, IHandle<UpdateThemeMessage>,
        IHandle<KeyboardMessage>, IHandle<ActivatedDocumentMessage>, IHandle<RecentFileUpdatedMessage>, IHandle<ProcessExitedMessage>,
        IHandle<AddDocumentsMessage>, IHandle<UpdateShatteredMessage>, IHandle<ToggleOnlyGraphicsToolBarMessage>,
        IHandle<ShowFileExistsDialogMessage>, IHandle<ExitMessage>, IHandle<CheckConnectionMessage>, IHandle<ActivateMainWindowMessage>,
        IHandle<SetPanelVisibilityMessage>, IHandle<UpdatePanelVisibilityMessage>, IHandle<IdleDetectionMessage>,
        IHandle<ViewerActivatedMessage>, IHandle<RecentCentroFileOptionsMessage>, IHandle<OpenLoginMessage>, IHandle<HomeScriptRunMessage>,
        IHandle<ScriptAddedMessage>, IHandle<ScriptRemovedMessage>, IHandle<ClearScriptsMessage>, IHandle<LoadWithPresetMessage>,
        IHandle<ReloadSettingsAfterLoadMessage>
    {
        /// <summary>
        /// <para>Checks if a new license is incoming if the user passed midnight today. If a new license is the same as the old
        /// license, it shows a dialog if the license is expiring in less than 30 days. If the dialog is not opted out, and the
        /// license is about to expire the user is asked to activate the product online. If the activation is done through the online
        /// call but the new license is the same as the old dialog is shown to renew the license.</para>
        /// <para>If a new license is found, license dialog is shown.</para>
        /// </summary>
        private void CheckLicenseUpdate()
        {
            // The opt-out flag gates every dialog in this method, including the online renewal
            // offer.
            if (!ApplicationSettings.Default.ShowExpiringLicenseDialog)
            {
                return;
            }

            //Gets the license we currently have from a ApplicationData class as this is the source of the truth.
            LicenseType currentLicense = ISCommon.LicenseType;

            //If we have no license, license has expiration date which precedes today, or we have demo license, skip this.
            if (ISCommon.ExpirationDate == null || ISCommon.ExpirationDate < DateTime.Now || currentLicense == LicenseType.Demo)
            {
                // A missing expiry date, an expired license or a demo license shows nothing. This
                // also guarantees that LicenseExpiredDate.Value below has a value.
                return;
            }
                        
            DateTime currentTime = DateTime.Now;
            var expiringLicenseDate = ISCommon.ExpirationDate.Value;
            var timeSpan = expiringLicenseDate - currentTime;
            //If they have a subscription and it is expiring in less or close to 30days the user is notified.
            if (timeSpan.TotalDays > 30)
            {
                // Only licenses expiring within 30 days get past here: 30.0 days or less
                // continues, while 30.01 returns.
                return;
            }

            // Math.Floor rounds partial days down, so an expiry 0.8 days away shows 0 and one 29.6
            // days away shows 29.
            string expiryMessage = string.Format(Application.Current.TryFindResource(nameof(ResourcesStrings.LicenseExpiringMessage)).ToString(), Math.Floor(timeSpan.TotalDays));

            string msgResult = string.Empty;
          
            // Subscriptions are only told to contact sales, while every other license type gets
            // the offer to check online.
            if (ISCommon.LicenseType == LicenseType.Subscription)
            {
                msgResult = $"{expiryMessage} {Environment.NewLine}{Application.Current.TryFindResource(nameof(ResourcesStrings.ContactSaluesForLicenseFoundMessage))}";
                
                var expiringSubLicense = new ExpiringLicenseViewModel(msgResult, false);

                bool? dialogRes = _windowManager.ShowDialog(expiringSubLicense);

                if (dialogRes == true)
                {
                    //Shows the Settings Dialog and the Manage Page.
                    _eventAggregator.PublishOnUIThread(new SettingsPageMessage(SettingsPageMessage.SettingsPage.Manage));
                }

                //Once we show the dialog we need to update our settings if the user opted out of seeing the expiring license dialog.
                //Even though the user doesn't interact with the checkbox we want to listen for messages in our settings if the user 
                //decides to check the checkbox while inside the Settings dialogue.
                if (expiringSubLicense.DoNotShowAgain)
                {
                    ApplicationSettings.Default.ShowExpiringLicenseDialog = false;
                    ApplicationSettings.Default.Save();
                
                    // This is published after Save so the Settings view picks up the cleared flag.
                    _eventAggregator.PublishOnUIThread(new RefreshSettingsMessage(this, ApplicationSettings.Default));
                }
            }
            else
            {
                msgResult = $"{expiryMessage} {Environment.NewLine}{Application.Current.TryFindResource(nameof(ResourcesStrings.AskToCheckLicenseOnlineMessage))}";
                
                var expiringFreeLicense = new ExpiringLicenseViewModel(msgResult, true);
                
                bool? dialogRes = _windowManager.ShowDialog(expiringFreeLicense);
                
                //Once we show the dialog we need to update our settings if the user opted out of seeing the expiring license dialog.
                //Even though the user doesn't interact with the checkbox we want to listen for messages in our settings if the user 
                //decides to check the checkbox while inside the Settings dialogue.
                if (expiringFreeLicense.DoNotShowAgain)
                {
                    ApplicationSettings.Default.ShowExpiringLicenseDialog = false;
                    ApplicationSettings.Default.Save();

                    _eventAggregator.PublishOnUIThread(new RefreshSettingsMessage(this, ApplicationSettings.Default));
                }

                // The opt-out above is saved before this check, so it takes effect even when the
                // user declines the online check.
                if (dialogRes != true)
                {
                    return;
                }

                // After a successful activation the expiry date is read again and compared with
                // the one captured before it.
                if (SettingsViewModel.ManageViewModel.ActivateOnline(out var errorMessage))
                {
                    DateTime newLicenseExpiryDate = ISCommon.ExpirationDate.Value;

                    // expiringLicenseDate was captured before ActivateOnline ran, so an unchanged
                    // date means the online call returned the license already in use.
                    if (expiringLicenseDate == newLicenseExpiryDate)//No new license found, it is the same as the one the user currently has.
                    {
                    
                        msgResult = $"{Application.Current.TryFindResource(nameof(ResourcesStrings.NoNewLicenseFoundMessage))}{Environment.NewLine}{Application.Current.TryFindResource(nameof(ResourcesStrings.ContactSaluesForLicenseFoundMessage))}";
                    }
                    else
                    {
                        // This is measured from the currentTime taken before the dialogs, so time
                        // spent in them is ignored. Math.Floor reports 45.7 days as 45.
                        var newTimeSpan = newLicenseExpiryDate - currentTime;

                        msgResult = $"{Application.Current.TryFindResource(nameof(ResourcesStrings.NewLicenseFoundMessage))}{Environment.NewLine}{string.Format(Application.Current.TryFindResource(nameof(ResourcesStrings.LicenseExpiringMessage)).ToString(), Math.Floor(newTimeSpan.TotalDays))}";
                    }
                }
                else
                {
                    msgResult = string.Format(Application.Current.TryFindResource(nameof(ResourcesStrings.ErrorDuringLicenseRetrievalMessage)).ToString(), $"{Environment.NewLine}{errorMessage.Message}{Environment.NewLine}");
                }
                
                // The result dialog is shown in every outcome (same license, new license or error)
                // and also honours the opt-out checkbox.
                var finalDialog = new ExpiringLicenseViewModel(msgResult, false);

                bool? finalDialogResult = _windowManager.ShowDialog(finalDialog);
             
                //Once we show the dialog we need to update our settings if the user opted out of seeing the expiring license dialog.
                //Even though the user doesn't interact with the checkbox we want to listen for messages in our settings if the user 
                //decides to check the checkbox while inside the Settings dialogue.
                if (finalDialog.DoNotShowAgain)
                {
                    ApplicationSettings.Default.ShowExpiringLicenseDialog = false;
                    ApplicationSettings.Default.Save();

                    _eventAggregator.PublishOnUIThread(new RefreshSettingsMessage(this, ApplicationSettings.Default));
                }

                // Accepting the result dialog opens the Manage page of Settings.
                if (finalDialogResult == true)
                {
                    _eventAggregator.PublishOnUIThread(new SettingsPageMessage(SettingsPageMessage.SettingsPage.Manage));
                }
            }
        }
        
        private void ToggleRecentFilesSharedLinks(string a_fileId, bool a_isVisible)
        {
            using (CentroManager l_centroManager = new CentroManager())
            {
                // File id is set, updates the matching recent files
                if (!string.IsNullOrEmpty(a_fileId))
                {
                    CancellationTokenSource l_cancelToken = new CancellationTokenSource();

                    //for now - cycle thru recent files in model and get the versions from centro and see if they are null or not
                    foreach (RecentFileViewModel l_item in HomeViewModel.RecentFiles.Where(rf => rf.CentroResourceVersionKey == a_fileId))
                    {
                        // When a_isVisible is false the && short-circuits, so the server is not
                        // queried and the flag is simply cleared. An empty a_fileId changes
                        // nothing.
                        l_item.IsSharedLinkEnabled = a_isVisible && CheckIfSharedLinkAvailable(a_fileId, l_centroManager, l_cancelToken);
                    }
                }
            }

            return;
        }

        private void ToggleRecentFilesSharedLinks(bool a_checked)
        {
            using (CentroManager l_centroManager = new CentroManager())
            {
                if (a_checked)
                {
                    CancellationTokenSource l_cancelToken = new CancellationTokenSource();

                    //for now - cycle thru recent files in model and get the versions from centro and see if they are null or not
                    foreach (RecentFileViewModel l_item in HomeViewModel.RecentFiles)
                    {
                        l_item.IsSharedLinkEnabled = CheckIfSharedLinkAvailable(l_item.CentroResourceVersionKey, l_centroManager, l_cancelToken);
                    }
                }
                else
                {
                    // Clearing the flags needs no server call, so no request is made.
                    HomeViewModel.RecentFiles.ToList().Apply(item => item.IsSharedLinkEnabled = false);
                }
            }
        }

        /// <summary>
        /// Toggles whether files are in the current site
        /// </summary>
        /// <param name="a_checked">True to refresh the status of the recent files.</param>
        private void ToggleRecentFilesStatus(bool a_checked)
        {
            if (a_checked)
            {
                using (CentroManager l_centroManager = new CentroManager())
                {
                    CancellationTokenSource l_cancelToken = new CancellationTokenSource();

                    //for now - cycle thru recent files in model and get the versions from centro and see if they are null or not
                    foreach (RecentFileViewModel l_item in HomeViewModel.RecentFiles)
                    {
                        // Files are checked one after another, each with a blocking request, and
                        // IsLoadedLocally is reset for every file. When a_checked is false nothing
                        // is changed.
                        l_item.IsInCurrentCentro = CheckIfResourceVersionAvailable(l_item.CentroResourceVersionKey, l_centroManager, l_cancelToken);
                        l_item.IsLoadedLocally = false;
                    }
                }
            }
        }

        private static bool CheckIfResourceVersionAvailable(string a_resourceVersionKey, CentroManager a_centroManager, CancellationTokenSource a_cancelToken)
        {
            bool l_res = false;
            if (!string.IsNullOrEmpty(a_resourceVersionKey))
            {
                // .Result blocks the calling thread until the request completes. A null or empty
                // key returns false without making a request.
                OperationResult<ResourceFileInfoModel> l_resourceVersion =
                    a_centroManager.GetResourceVersion(a_resourceVersionKey, a_cancelToken).Result;

                // A successful result without a file name still counts as unavailable.
                if (l_resourceVersion.IsSuccess && !string.IsNullOrEmpty(l_resourceVersion.ReturnValue?.Filename))
                {
                    l_res = true;
                }
            }

            // Returns true if Filename isn't empty or false if no resource version available
            return l_res;
        }

        /// <summary>
        /// Logs System Information
        /// </summary>
        private Task LogSystemInformation()
        {
            // Executes in the ThreadPool
            return Task.Run(WriteSystemInformation);
        }

        private void ShowTelemetryDisclaimer()
        {
            // The disclaimer is shown only while the first-startup flag is set and telemetry is
            // enabled.
            if (!TelemetrySettings.Default.FirstStartup_11_10_2 || !TelemetryManager.Enabled)
            {
                return;
            }

            _telemetryDisclaimerManager.DisplayStartupDisclaimer(_windowManager, _eventAggregator);
        }

        private void UpdateDragFilePath(string path)
        {
            _dragFilePath = path;
        }

        private void UpdateActiveDocumentProperties(string path)
        {
            _activeDocumentPath = path;
            // The dependent properties are notified after _activeDocumentPath changes so bindings re-read them.
            RefreshActiveDocumentStateAsync();

            NotifyOfPropertyChange(() => IsCentroDocument);
            NotifyOfPropertyChange(() => IsSfDocument);
            NotifyOfPropertyChange(() => IsShatteredAssembly);
        }

        /// <summary>
        /// Updates and caches file filters (ComboBox item list) used in the Import, Open and "Select file" for Create Viewer functions,
        /// together with the assembly file filters.
        /// </summary>
        private void UpdateImportFileFilters()
        {
            StringBuilder l_fileTypesBuilder = new StringBuilder();
            string l_filterTypes = string.Empty;
            string l_importString = Application.Current.TryFindResource("CADFormatFiles").ToString();

            // Each model adds one "label (*.stl, *.ply)|*.stl;*.ply|" pair, with the label built
            // from the CADFormatFiles format string and the display name. At least one model must
            // be returned. With none, l_filterTypes stays empty and the Remove that strips its
            // trailing separator throws.
            foreach (ImportModel l_importModel in ImportUtilities.GetImportModels())
            {
                string[] l_importExtensions = l_importModel.Extensions.Split(',');

                string l_filters = string.Empty;
                foreach (string l_extension in l_importExtensions)
                {
                    // A leading dot becomes a wildcard and a trailing dot becomes an any-extension
                    // match, so ".stl" becomes "*.stl" and "model." becomes "model.*".
                    string l_editedExtension = Regex.Replace(l_extension.Trim(), @"^\.", "*.");
                    l_editedExtension = Regex.Replace(l_editedExtension, @"\.$", ".*");

                    l_filters += $"{l_editedExtension}, ";

                    // The raw trimmed extension plus a comma is a substring of its edited form
                    // plus ", " (".stl," sits inside "*.stl, "), so an extension already listed by
                    // an earlier translator is not added to the all-supported list twice.
                    if (l_filterTypes.Contains(l_extension.Trim() + ","))
                    {
                        continue;
                    }

                    l_filterTypes += $"{l_editedExtension}, ";
                }

                // Split always yields at least one element, so l_filters ends with ", " here and
                // dropping the last two characters is always possible.
                l_filters = l_filters.Remove(l_filters.Length - 2);

                //Adds a "(*.x;*.y;*.z;)", dropdown option for each translator found
                l_fileTypesBuilder.Append(string.Format(l_importString, l_importModel.DisplayName) + " (" + l_filters + ")|" + l_filters.Replace(", ", ";") + "|");
            }

            //Removes the final comma and space once we finish going through the list of accepted import formats.
            l_filterTypes = l_filterTypes.Remove(l_filterTypes.Length - 2);
            l_fileTypesBuilder.Append(FileFiltersUtilities.AllFilesFilter);

            //When the file filter for import is opened there is an option of "All supported files (*.x;*.y;*.z;)"
            string l_allSupportedFiles = string.Format("{0} ({1})|{2}|", Application.Current.TryFindResource(nameof(ResourcesStrings.AllSupportedFiles)), l_filterTypes, l_filterTypes.Replace(", ", ";"));
            // It is inserted at the front so "All supported files" is the first entry, while the
            // all-files entry stays last.
            l_fileTypesBuilder.Insert(0, l_allSupportedFiles);
            _importFileFilters = l_fileTypesBuilder.ToString();

            StringBuilder l_assemblyFileTypesBuilder = new StringBuilder();
            string l_assemblyFilterTypes = string.Empty;
            string l_assemblyImportString = Application.Current.TryFindResource("CADFormatAssemblyFiles").ToString();

            // This builds the assembly filters the same way as above. At least one assembly tree
            // must be returned, for the same reason.
            foreach (ILoadOnlyAssemblyTree l_assemblyModel in ImportManager.GetRevisionAssemblyTrees())
            {
                string[] l_assemblyImportExtensions = l_assemblyModel.AssemblyExtensions.Split(',');

                string l_assemblyFilters = string.Empty;

                foreach (string l_extension in l_assemblyImportExtensions)
                {
                    string l_editedExtension = Regex.Replace(l_extension.Trim(), @"^\.", "*.");
                    l_editedExtension = Regex.Replace(l_editedExtension, @"\.$", ".*");

                    l_assemblyFilters += $"{l_editedExtension}, ";

                    if (l_assemblyFilterTypes.Contains(l_extension.Trim() + ","))
                    {
                        continue;
                    }

                    l_assemblyFilterTypes += $"{l_editedExtension}, ";
                }

                l_assemblyFilters = l_assemblyFilters.Remove(l_assemblyFilters.Length - 2);

                //Adds a "(*.stl;*.ply;*.obj;)", dropdown option for each translator found
                l_assemblyFileTypesBuilder.Append(string.Format(l_assemblyImportString, l_assemblyModel.DisplayName) + " (" + l_assemblyFilters + ")|" + l_assemblyFilters.Replace(", ", ";") + "|");
            }

            //Removes the final comma and space once we finish going through the list of accepted import formats.
            l_assemblyFilterTypes = l_assemblyFilterTypes.Remove(l_assemblyFilterTypes.Length - 2);
            l_assemblyFileTypesBuilder.Append(FileFiltersUtilities.AllFilesFilter);

            //When the file filter for import is opened there is an option of "All supported files (*.stl;*.ply;*.obj;)"
            string l_allSupportedAssemblyFiles = string.Format("{0} ({1})|{2}|", Application.Current.TryFindResource(nameof(ResourcesStrings.AllSupportedAssemblyFiles)), l_assemblyFilterTypes, l_assemblyFilterTypes.Replace(", ", ";"));
            l_assemblyFileTypesBuilder.Insert(0, l_allSupportedAssemblyFiles);
            _assemblyImportFileFilters = l_assemblyFileTypesBuilder.ToString();
        }

        private void OpenLanguagePacksDialog()
        {
            // The dialog is created on the first call and reused afterwards.
            _languageSelectViewModel ??= new LanguageSelectViewModel(_eventAggregator);

            // An already open dialog is brought to the front instead of opening a second one.
            // EnsureHandle creates the window handle if it does not exist yet.
            if (_languageSelectViewModel.IsActive)
            {
                Win32.SetForegroundWindow(new WindowInteropHelper(_languageSelectViewModel.Window).EnsureHandle());
            }
            else
            {
                _windowManager.ShowWindow(_languageSelectViewModel, null, new Dictionary<String, Object> { { "Owner", Application.Current.MainWindow } });
            }
        }

        private void OnIsBusyChanged(object sender, IsBusyChangedEventArgs e)
        {
            if (e.IsBusy)
            {
                // The busy indicator is raised first, and then the main window takes keyboard
                // focus.
                Win32.SetForegroundWindow(BusyIndicatorManager.WindowHandle);
                Application.Current.MainWindow?.Focus();
            }

            // This runs for both busy and idle changes and updates only windows whose
            // BusyIndicatorOwner is the sender.
            DialogManager.UpdateOpenedWindowsStates(w => w is SpinFire.Controls.Legacy_WindowParent parent && parent.BusyIndicatorOwner == sender);

            WorkspaceViewModel.OnSpinFireBusyStateChanged(e.IsBusy);
        }

        /// <summary>
        /// Send ConvertFileMessage
        /// </summary>
        /// <param name="a_filePath"></param>
        private void HandleConvertFile(string a_filePath)
        {
            // The publish is not awaited, so this returns before any handler runs.
            _eventAggregator.PublishOnUIThreadAsync(new ConvertFileMessage(a_filePath));
        }

        /// <summary>
        /// Send ConvertFilesMessage
        /// </summary>
        /// <param name="a_filePath"></param>
        private void HandleConvertFiles(string[] a_filePath)
        {
            _eventAggregator.PublishOnUIThreadAsync(new ConvertFilesMessage(a_filePath));
        }

        /// <summary>
        /// Extends IdleDetection to include running child SpinFire processes.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void RefreshIdleDetectionIds()
        {
            // Synchronized locks on the instance, so concurrent refreshes run one at a time. The
            // current process is always included, the set drops duplicate viewer ids, and a null
            // WorkspaceViewModel leaves only this process.
            HashSet<int> idleDetectionProcessIds =
                new HashSet<int>()
                {
                    Process.GetCurrentProcess().Id
                };

            idleDetectionProcessIds.UnionWith(WorkspaceViewModel?.Items.OfType<ViewerViewModel>().Select(viewer => viewer.ProcessId) ?? new List<int>());

            IdleDetectionUtilities.UpdateProcessesIds(idleDetectionProcessIds);
        }

        /// <summary>
        /// Open Export screen and export the model.
        /// </summary>
        private void OpenExportModelDialog(ExchangeExportModel a_exchangeExportModel, string a_exportPageResource)
        {
            // WorkspaceViewModel.ActiveItem must be a non-null IHaveDisplayName, otherwise
            // building the title throws.
            ExportViewModel l_exportViewModel = new ExportViewModel(_windowManager, _eventAggregator, a_exchangeExportModel, true)
            {
                DisplayName = $"{Application.Current.TryFindResource(a_exportPageResource)} - {((IHaveDisplayName)WorkspaceViewModel.ActiveItem).DisplayName}"
            };

            if (_windowManager.ShowDialog(l_exportViewModel) == true)
            {
                // Name and SaveFilePath are read only after the dialog is accepted, so values set
                // while it was open are the ones sent.
                _eventAggregator.PublishOnUIThread(new ExportCADMessage(a_exchangeExportModel.Name, a_exchangeExportModel.SaveFilePath));
            }
        }

        private void HandleKeyDown(Key l_key, bool a_isCtrl)
        {
            // Ctrl state is read from the live keyboard rather than from a_isCtrl, which only
            // decides whether the single-key switch runs.
            bool l_isCtrlDown = Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);

            if (!a_isCtrl)
            {
                switch (l_key)
                {
                    case Key.P:
                        if (l_isCtrlDown && IsLicensedHasActiveDocument)
                        {
                            PrintDocument();
                        }
                        break;
                    case Key.O:
                        if (l_isCtrlDown)
                        {
                            OpenFile(false);
                        }
                        break;
                    case Key.S:
                        if (l_isCtrlDown && IsLicensedHasActiveDocument)
                        {
                            // Ctrl+S saves to the cloud only for a Centro document while
                            // IsCoordinate and IsConnected are both true. Otherwise it saves
                            // locally.
                            if (IsCentroDocument && IsCoordinate && IsConnected)
                            {
                                SaveToCloud();
                            }
                            else
                            {
                                SaveFile();
                            }
                        }
                        break;
                    case Key.C:
                        if (l_isCtrlDown)
                        {
                            CopyScreenshotToClipboard();
                        }
                        break;
                    case Key.F1:
                        // Ctrl+Alt+F1 opens the language packs, and F1 with any other modifiers
                        // opens help.
                        if (l_isCtrlDown && (Keyboard.IsKeyDown(Key.LeftAlt) || Keyboard.IsKeyDown(Key.RightAlt)))
                        {
                            OpenLanguagePacksDialog();
                        }
                        else
                        {
                            HelpDialog();
                        }
                        break;
                    case Key.F11:
                        {
                            // The handler is copied to a local so one removed between the null
                            // check and the call cannot cause a NullReferenceException.
                            EventHandler<F11EventArgs> l_localEventHandler = F11Pressed;
                            l_localEventHandler?.Invoke(this, new F11EventArgs(l_isCtrlDown));
                            break;
                        }
                    //From now on - escape always returns to the Normal from the fullscreen (on request from business)
                    case Key.Escape:
                        // Escape needs no Ctrl and sets ScreenMode to Normal even when it already
                        // is.
                        ScreenMode = ScreenMode.Normal;
                        break;
                }
            }

            // Undo and redo sit outside the a_isCtrl check, so Ctrl+Z and Ctrl+Y work either way.
            if (l_key == Key.Y && l_isCtrlDown)
            {
                Redo();
            }
            else if (l_key == Key.Z && l_isCtrlDown)
            {
                Undo();
            }
        }

        private void OnF11Pressed(F11EventArgs l_args)
        {
            if (l_args.IsCtrlKeyPressed)
            {
                // Ctrl+F11 (graphics only) needs a licensed active document, while plain F11
                // always toggles fullscreen.
                if (!IsLicensedHasActiveDocument)
                {
                    return;
                }

                ToggleOnlyGraphics();
            }
            else
            {
                ToggleFullScreen();
            }
        }
    }
}
