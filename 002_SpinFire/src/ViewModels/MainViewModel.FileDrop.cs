/*
 * Handles window-level commands for the main view model: dropping files on the document title,
 * closing the window, opening a file and awaiting its outcome, resetting settings, and saving the
 * active viewer to cloud storage. For a drop, each file is first checked for a licensed import
 * model and sorted by whether presets affect it. When every file passes, an optional modal dialog
 * can pick a performance preset, and then one OpenFileMessage per file is published through the
 * event aggregator. Cloud saves first resolve the active ViewerViewModel and refuse to go on when
 * there are neither newer cloud versions nor unsaved local changes.
 */
using Caliburn.Micro;
using SpinFire.Common;
using SpinFire.Common.Extensions;
using SpinFire.Common.Messages;
using SpinFire.Common.Models;
using SpinFire.Common.Properties;
using SpinFire.Core.Diagnostics;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Import;
using SpinFire.Graphics.Models.Options;
using SpinFire.Home.Interfaces;
using SpinFire.Home.Messages;
using SpinFire.Home.ViewModels;
using SpinFire.IO.Centro;
using SpinFire.IO.Centro.Results;
using SpinFire.IO.Options;
using SpinFire.Library.ViewModels;
using SpinFire.Library.ViewModels.Centro;
using SpinFire.Messages;
using SpinFire.Scripting.Messages;
using SpinFire.Scripting.Models;
using SpinFire.Scripting.ViewModels;
using SpinFire.UI.Graphics.Messages;
using SpinFire.UI.Graphics.Utilities;
using SpinFire.UI.Options.Messages;
using SpinFire.Workspace.Messages;
using SpinFire.Workspace.ViewModels;
using SpinFire.Views;
using MessageBox = SpinFire.Controls.MessageBox;

using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.Composition;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using PerformanceMode = SpinFire.Graphics.Models.Options.ImporterPerformancePresetOptionModel.PerformanceMode;

namespace SpinFire.ViewModels
{
    public partial class MainViewModel : Screen, IMainWindow, IDisposable, IHandle<LicenseStatusChangedMessage>, IHandle<QuickAccessToolBarPanelMessage>, IHandle<OpenedFileMessage>, IHandle<WorkspaceMessage>, IHandle<LibraryMessage>, IHandle<ClosedActiveDocumentMessage>, IHandle<SettingsPageMessage>, IHandle<FrequencyUpdateChangedMessage>, IHandle<RefreshSettingsMessage>, IHandle<SelectedDocumentMessage>, IHandle<UpdateLanguageMessage>, IHandle<UpdateThemeMessage>, IHandle<KeyboardMessage>, IHandle<ActivatedDocumentMessage>, IHandle<RecentFileUpdatedMessage>, IHandle<ProcessExitedMessage>, IHandle<AddDocumentsMessage>, IHandle<UpdateShatteredMessage>, IHandle<ToggleOnlyGraphicsToolBarMessage>, IHandle<ShowFileExistsDialogMessage>, IHandle<ExitMessage>, IHandle<CheckConnectionMessage>, IHandle<ActivateMainWindowMessage>, IHandle<SetPanelVisibilityMessage>, IHandle<UpdatePanelVisibilityMessage>, IHandle<IdleDetectionMessage>, IHandle<ViewerActivatedMessage>, IHandle<RecentCentroFileOptionsMessage>, IHandle<OpenLoginMessage>, IHandle<HomeScriptRunMessage>, IHandle<ScriptAddedMessage>, IHandle<ScriptRemovedMessage>, IHandle<ClearScriptsMessage>, IHandle<LoadWithPresetMessage>, IHandle<ReloadSettingsAfterLoadMessage>
    {
        #region Methods

        #region Commands

        /// <summary>
        /// Because this handler is async void, the drag event returns at the first await, so
        /// e.Handled is set before the preset dialog is awaited.
        /// </summary>
        async void DocumentTitle_DragOver(object sender, DragEventArgs e)
        {
            var dataObject = e.Data as DataObject;
            if (dataObject != null && dataObject.ContainsFileDropList())
            {
                var files = dataObject.GetFileDropList().Cast<string>().ToArray();
                if (files.Length != 0)
                {
                    e.Handled = true;

                    OpenFileMessage.PerformanceMode? filePerformanceMode = null;
                    List<OptionModelData> customOptions = null;

                    // passthruFiles holds licensed files that presets do not affect; they open
                    // with no preset. presetModels gathers the distinct import models that presets
                    // do affect.
                    HashSet<string> passthruFiles = new HashSet<string>();
                    HashSet<ImportModel> presetModels = new HashSet<ImportModel>();
                    bool isLicensed = true;
                    foreach (var file in files)
                    {
                        // The first unlicensed file stops the scan, and no preset prompt is shown.
                        // Every dropped file is still published below, but with a null preset mode
                        // and null options, including any files after the break.
                        if (ImportUtilities.GetLicensedImportModel(file, out ImportModel importModel, out string error))
                        {
                            if (ImportUtilities.IsAffectedByPresets(importModel, file))
                            {
                                presetModels.Add(importModel);
                            }
                            else
                            {
                                passthruFiles.Add(file);
                            }
                        }
                        else
                        {
                            isLicensed = false;
                            break;
                        }
                    }

                    // A preset applies only when exactly one distinct import model was collected.
                    // Two files of one preset-affected model give a count of 1, so the preset
                    // applies; two different models give 2, so importModelPreset is null and the
                    // dialog uses the passthru list.
                    ImportModel importModelPreset = presetModels.Count == 1 ? presetModels.First() : null;
                    bool isPresetApplicable = importModelPreset != null;

                    if (isLicensed)
                    {
                        // The workspace's current preset is the default result. It is kept when
                        // the prompt is turned off, and also when the dialog returns null.
                        PerformanceMode? currentPreset = (PerformanceMode?)WorkspaceViewModel.GetCurrentPreset();

                        PerformanceMode? performanceMode = currentPreset;
                        if (ApplicationSettings.Default.ShowPresetsPrompt)
                        {
                            bool? newPreset = false;
                            // The dialog is built and shown on the UI thread, and the lambda
                            // writes the captured newPreset and performanceMode locals, which are
                            // read after the await.
                            await Execute.OnUIThreadAsync(() =>
                            {
                                Window mainWindow = Application.Current.MainWindow;

                                ImporterPresetPerformanceModeModalView importerPresetPerformanceModeModalView = new ImporterPresetPerformanceModeModalView
                                {
                                    Owner = mainWindow
                                };

                                // ShowDialog blocks until the dialog closes, so focusing the OK
                                // button is posted to the UI context; it runs once the dialog's
                                // message loop is pumping.
                                SynchronizationContext.Current.Post(_ =>
                                {
                                    importerPresetPerformanceModeModalView.OkButton.Focus();
                                }, null);

                                ImporterPresetPerformanceModeModalViewModel importerPresetPerformanceModeModalViewModel = new ImporterPresetPerformanceModeModalViewModel();

                                // With no single preset model, the passthru list is offered and
                                // FormatType falls back to Undefined. The current preset is
                                // preselected in either case.
                                PresetPerformanceModesList presetPerformanceModesList = importModelPreset != null ? PresetUtilities.GetPresetPerformanceModes() : PresetUtilities.GetPassthruPresetPerformanceModes();
                                presetPerformanceModesList.FormatType = importModelPreset?.GetFormatType() ?? FormatType.Undefined;
                                presetPerformanceModesList.SelectPreset(currentPreset);
                                importerPresetPerformanceModeModalViewModel.PresetPerformanceModes = presetPerformanceModesList;
                                importerPresetPerformanceModeModalViewModel.IsPresetApplicable = isPresetApplicable;
                                importerPresetPerformanceModeModalView.DataContext = importerPresetPerformanceModeModalViewModel;

                                newPreset = importerPresetPerformanceModeModalView.ShowDialog();
                                if (newPreset.HasValue && newPreset.Value)
                                {
                                    performanceMode = importerPresetPerformanceModeModalViewModel.PresetPerformanceModes.CurrentPerformanceMode.PerformanceMode;
                                }
                                // NeverShow is saved whatever button closed the dialog, so later
                                // drops skip the prompt and use the workspace preset.
                                if (importerPresetPerformanceModeModalViewModel.NeverShow)
                                {
                                    ApplicationSettings.Default.ShowPresetsPrompt = false;
                                    ApplicationSettings.Default.Save();
                                }
                            });

                            // An explicit false result from the dialog abandons the whole drop,
                            // and no file is opened.
                            if (newPreset.HasValue && !newPreset.Value)
                            {
                                return;
                            }
                        }

                        // The explicit enum conversion maps by underlying numeric value, so the
                        // two PerformanceMode enums must share values.
                        filePerformanceMode = (OpenFileMessage.PerformanceMode?) performanceMode;

                        // Custom options are read from the single preset model only when Custom
                        // was chosen. Every preset-affected file in the drop then gets the same
                        // option data list.
                        customOptions = filePerformanceMode == OpenFileMessage.PerformanceMode.Custom && isPresetApplicable
                            ? importModelPreset.OptionsModel.GetOptions().Select(p => p.GetOptionData()).ToList()
                            : null;
                    }

                    // Files outside passthruFiles get the chosen preset and options. After an
                    // unlicensed file these are null, because the block above was skipped.
                    foreach (var file in files)
                    {
                        if (!passthruFiles.Contains(file))
                        {
                            _eventAggregator.PublishOnUIThread(new OpenFileMessage(file, presetMode: filePerformanceMode, optionsData: customOptions));
                        }
                        else
                        {
                            _eventAggregator.PublishOnUIThread(new OpenFileMessage(file));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The close is cancelled before the await so the window stays open while OnClosingAsync
        /// runs. The workspace item count is captured first, because closing may change it.
        /// </summary>
        async void ClosingCommand(object sender, System.ComponentModel.CancelEventArgs e)
        {
            bool hasWorkspaceItems = WorkspaceViewModel.Items.Count != 0;

            e.Cancel = true;

            bool closing = await OnClosingAsync(e);
            // Cancel is cleared only when the workspace was empty at the start and OnClosingAsync
            // returned true.
            if (!hasWorkspaceItems && closing)
            {
                e.Cancel = false;
            }
        }

        /// <summary>
        /// The file is routed through the workspace instead of the event aggregator, so the caller
        /// can await the viewer that opens it.
        /// </summary>
        public async Task<OpenFileResult> OpenFileAsync(string fileName)
        {
            var viewerViewModel = await WorkspaceViewModel.HandleAsync(new OpenFileMessage(fileName), true);

            // A null viewer yields the default status and a null Id rather than throwing; otherwise
            // the result waits until the viewer reports the file opened, failed or cancelled.
            return new OpenFileResult(viewerViewModel == null ? default(OpenFileStatus) : await viewerViewModel.OpenFileResultAsync, viewerViewModel?.SceneId);
        }

        /// <summary>
        /// Saved-file notifications are forwarded to the home view model.
        /// </summary>
        async Task HandleSavedFileMessageAsync(SavedFileMessage message)
        {
            await HomeViewModel.Handle(message);
        }

        /// <summary>
        /// A processing indicator built from the localized ResettingAllSettings text plus "..." is
        /// published first. The reset then runs as a LongRunning task off the UI thread, and the
        /// finished message follows only after it completes.
        /// </summary>
        public async void ResetSettings()
        {
            _eventAggregator.PublishOnUIThread(new ProcessingStartedMessage(string.Format("{0}...", Application.Current.TryFindResource("ResettingAllSettings")), false));
            await Task.Factory.StartNew(ResetAllSettings, TaskCreationOptions.LongRunning);
            await _eventAggregator.PublishOnUIThreadAsync(new ProcessingFinishedMessage());
        }
        
        /// <summary>
        /// Only a ViewerViewModel active item can be saved; any other active item shows the
        /// localized FailedFindCentroPart error.
        /// </summary>
        async void SaveToCloud(object obj)
        {
            IScreen activeScreen = WorkspaceViewModel.ActiveItem;
            if (activeScreen is not ViewerViewModel viewerViewModel)
            {
                _messageBoxManager.Show(Application.Current.TryFindResource("FailedFindCentroPart").ToString(), Application.Current.TryFindResource("Error").ToString(), MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            string partKey = viewerViewModel.PartKey;
            string resourceVersionKey = viewerViewModel.ResourceVersionKey;
            var models = await WorkspaceViewModel.GetLatestResourceVersionAsync(resourceVersionKey);
            // The save goes ahead when the latest cloud version exists and differs from the
            // viewer's version, or when the viewer has unsaved changes. Because of
            // short-circuiting, HasUnsavedChanges is awaited only when that version test fails.
            // For example, cloud version 3 with viewer "3" and no unsaved changes shows the
            // NoLocalChangesAtSaveToCloud warning.
            if (!(models != null && models.Version.ToString() != viewerViewModel.ResourceVersionNumber || await viewerViewModel.HasUnsavedChanges()))
            {
                _messageBoxManager.Show(Application.Current.TryFindResource("NoLocalChangesAtSaveToCloud").ToString(), Application.Current.TryFindResource("Warning").ToString(), MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            await SaveToCloudAsync(viewerViewModel, partKey, resourceVersionKey, false);
        }

        /// <summary>
        /// When the screen passed in is not a viewer, the workspace's active item is used instead.
        /// If neither is a viewer, an error is shown and a false result is returned. Otherwise the
        /// resolved viewer is passed on with the same keys and saveAs flag.
        /// </summary>
        public async Task<OperationResult<bool>> SaveToCloudAsync(IScreen screen, string partKey, string resourceVersionKey, bool saveAs)
        {
            if (screen is not ViewerViewModel viewerViewModel)
            {
                viewerViewModel = WorkspaceViewModel.ActiveItem as ViewerViewModel;
            }
            if (viewerViewModel == null)
            {
                _messageBoxManager.Show(Application.Current.TryFindResource("FailedFindCentroPart").ToString(), Application.Current.TryFindResource("Error").ToString(), MessageBoxButton.OK, MessageBoxImage.Error);
                return new OperationResult<bool>(false);
            }
            return await SaveToCloudAsync(viewerViewModel, partKey, resourceVersionKey, saveAs);
        }

        #endregion

        #endregion
    }
}
