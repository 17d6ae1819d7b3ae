/*
 * Lets the user reset, import or export application settings, and manages the main window's
 * lifetime from loading its view to closing and disposal. The reset, import and export paths share
 * one pattern: build a dictionary from each settings section to its per-property comparison list,
 * show a CompareSettingsDialogViewModel modally on the UI thread, and act only when the dialog
 * returns true. Changed sections are then announced with RefreshSettingsMessage, and theme updates
 * are published through the event aggregator. Progress goes out as ProcessingMessageMessage and
 * ProcessingValueMessage. The closing handler and Dispose(bool) run the same teardown steps.
 */
#region Using Directives
using SpinFire.Common;
using SpinFire.Common.Extensions;
using SpinFire.Common.Interfaces;
using SpinFire.Common.Managers;
using SpinFire.Common.Messages;
using SpinFire.Common.Properties;
using SpinFire.Common.Utilities;
using SpinFire.Controls.BusyIndicator;
using SpinFire.Controls.PInvoke;
using SpinFire.Controls.Utilities;
using SpinFire.Core.Diagnostics;
using SpinFire.Graphics.Managers;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Import;
using SpinFire.Graphics.Models.Options;
using SpinFire.Home.Interfaces;
using SpinFire.Home.Messages;
using SpinFire.Home.ViewModels;
using SpinFire.Library.Messages;
using SpinFire.Library.Models;
using SpinFire.Library.ViewModels;
using SpinFire.Messages;
using SpinFire.Scripting.Interfaces;
using SpinFire.Scripting.Messages;
using SpinFire.Scripting.Utilities;
using SpinFire.UI.Graphics.Managers;
using SpinFire.UI.Graphics.Messages;
using SpinFire.UI.Graphics.ViewModels;
using SpinFire.UI.Options.ViewModels;
using SpinFire.Utilities;
using SpinFire.Views;
using SpinFire.Workspace.Messages;
using SpinFire.Workspace.ViewModels;
using AutoUpdater;
using Caliburn.Micro;
using Quartz;
using Quartz.Impl;
using SpinFire.Common.Managers;
using SpinFire.Core.Diagnostics;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using WindowsApplication = System.Windows.Application;
using Brushes = System.Windows.Media.Brushes;
using Point = System.Windows.Point;
using Rectangle = System.Drawing.Rectangle;
using Screen = System.Windows.Forms.Screen;
using WindowState = System.Windows.WindowState;
using System.Configuration;
using Xceed.Wpf.Toolkit;
using Microsoft.Win32;
using System.Windows.Controls.Primitives;
using SpinFire.Common.ViewModels;
using SpinFire.UI.Options;
using MahApps.Metro.Controls;
using SpinFire.Workspace;
#endregion
namespace SpinFire.ViewModels
{
    public partial class MainViewModel : Caliburn.Micro.Screen, IMainWindow, IDisposable, IHandle<LicenseStatusChangedMessage>, IHandle<SpinFire.Messages.QuickAccessToolBarPanelMessage>, IHandle<OpenedFileMessage>, IHandle<WorkspaceMessage>, IHandle<LibraryMessage>, IHandle<ClosedActiveDocumentMessage>, IHandle<SettingsPageMessage>, IHandle<FrequencyUpdateChangedMessage>, IHandle<RefreshSettingsMessage>, IHandle<SelectedDocumentMessage>, IHandle<UpdateLanguageMessage>, IHandle<UpdateThemeMessage>, IHandle<KeyboardMessage>, IHandle<ActivatedDocumentMessage>, IHandle<RecentFileUpdatedMessage>, IHandle<ProcessExitedMessage>, IHandle<AddDocumentsMessage>, IHandle<UpdateShatteredMessage>, IHandle<ToggleOnlyGraphicsToolBarMessage>, IHandle<ShowFileExistsDialogMessage>, IHandle<ExitMessage>, IHandle<CheckConnectionMessage>, IHandle<ActivateMainWindowMessage>, IHandle<SetPanelVisibilityMessage>, IHandle<UpdatePanelVisibilityMessage>, IHandle<IdleDetectionMessage>, IHandle<ViewerActivatedMessage>, IHandle<RecentCentroFileOptionsMessage>, IHandle<OpenLoginMessage>, IHandle<HomeScriptRunMessage>, IHandle<ScriptAddedMessage>, IHandle<ScriptRemovedMessage>, IHandle<ClearScriptsMessage>, IHandle<LoadWithPresetMessage>, IHandle<ReloadSettingsAfterLoadMessage>
    {
        #region Data
        #endregion
        #region Events
        #endregion
        #region Properties
    #endregion
        #region Constructors and Destructor
        #endregion
        #region Public Methods
        #endregion
        #region Protected Methods
        #endregion
        #region Event Methods
        #endregion
        #region Private Methods
        /// <summary>
        /// Resets the properties the user checks in the compare dialog back to their defaults, one
        /// settings section at a time, and saves each section it touches. It can first offer to
        /// reset the shared settings. Any exception shows a warning box and is not rethrown, so
        /// sections saved before the failure stay reset.
        /// </summary>
        private void ResetAllSettings()
        {
            // The && operators short-circuit, so the shared-settings prompt appears only when
            // shared settings are enabled and the process is elevated. The per-section reset below
            // runs whatever the answer.
            if (SharedSettings.Default.SharedSettingsEnabled && UACUtilities.IsProcessElevated && _messageBoxManager.Show(WindowsApplication.Current.TryFindResource("ResetSharedSettingsDescription").ToString(),
                WindowsApplication.Current.TryFindResource("ResetSettings").ToString(), 
                MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                SharedSettings.Default.Reset();
                // After the shared values are reset, every section is reloaded so it picks up the
                // new shared values, and listeners are then told the shared settings changed.
                SettingsExtensions.ReloadAllSettingsSections(_eventAggregator);
                _eventAggregator.PublishOnUIThreadAsync(new SharedSettingsChangedMessage());
            }

            _eventAggregator.PublishOnUIThread(new ProcessingMessageMessage($"{WindowsApplication.Current.TryFindResource("InitializingCompareSettingsDialog")}..."));

            try
            {
                // Only sections whose settings are currently open take part. Their count sets the
                // progress step size and the order of the reset loop.
                List<ApplicationSettingsBase> allSettings = SettingsExtensions.AllSettingsSections.Where(a => a.AreSettingsOpen()).ToList();

                // The bar is split into count + 2 steps, for example 3 open sections give 100 / 5
                // = 20 per step. Building the comparison adds one step (20%), and each section
                // that has checked items adds another.
                double progressPerIncrement = 100d / (allSettings.Count + 2);
                double progressCount = 0d;
                var allSettingsDictionary = allSettings.Where(b => b.AreSettingsOpen()).ToDictionary(c => c, d => d.GetSettingsCompareWithDefaultsList());
                progressCount += progressPerIncrement;
                _eventAggregator.PublishOnUIThread(new ProcessingValueMessage(progressCount));

                // The true argument and Reset mode open the dialog for choosing which differing
                // properties to put back to their defaults.
                CompareSettingsDialogViewModel compareSettingsDialogViewModel = new CompareSettingsDialogViewModel(_eventAggregator, allSettingsDictionary, true, CompareSettingsDialogViewModel.CompareSettingsMode.Reset);

                bool? result = null;
                // result is read right after this call, so the code relies on the call returning
                // only once the dialog has closed. Cancelling or closing the dialog leaves result
                // null or false, and nothing is reset.
                Execute.OnUIThread(() => result = _windowManager.ShowDialog(compareSettingsDialogViewModel));
                if (result == true)
                {
                    // Maps each section name to the properties checked in it. The reset loop below
                    // looks sections up here by display name.
                    Dictionary<string, List<CompareSettingsPropertyItemViewModel>> previousSelectedSettingsList = new Dictionary<string, List<CompareSettingsPropertyItemViewModel>>();
                    bool resetColorPalette = false;
                    bool resetGraphicsColorPalette = false;

                    foreach (CompareSettingsSectionItemViewModel compareSettingsSectionViewModel in compareSettingsDialogViewModel.CompareSettingsSections)
                    {
                        if (compareSettingsSectionViewModel.CompareSettingsPropertyItems.Any(a => a.IsChecked == true))
                        {
                            List<CompareSettingsPropertyItemViewModel> selectedSettings = compareSettingsSectionViewModel.CompareSettingsPropertyItems.Where(a => a.IsChecked == true).ToList();
                            // Dictionary.Add throws if two sections share a name; that exception
                            // lands in the catch below.
                            previousSelectedSettingsList.Add(compareSettingsSectionViewModel.Name, selectedSettings);

                            // A checked item whose name matches the palette property sets the
                            // palette flags. The inner loop stops early once both flags are set,
                            // but the other sections are still scanned.
                            foreach (CompareSettingsPropertyItemViewModel compareSettings in selectedSettings.Where(a => a.IsChecked == true))
                            {
                                if (compareSettings.Name == nameof(Viewer2DSettings.SelectedColorPalette))
                                {
                                    resetColorPalette = true;
                                    if (resetGraphicsColorPalette)
                                    {
                                        break;
                                    }
                                }
                                if (compareSettings.Name == nameof(Viewer3DSettings.SelectedColorPalette))
                                {
                                    resetGraphicsColorPalette = true;
                                    if (resetColorPalette)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    // Palettes are reapplied from the premade set before the properties are reset,
                    // one message for the graphics palette and one for the environment palette.
                    if (resetGraphicsColorPalette)
                    {
                        _eventAggregator.PublishOnUIThread(new ColorPalettesApplyMessage(ColorUtilities.GetPremadeColorPalettes(), ColorUtilities.ColorPaletteType.Graphics));
                    }

                    if (resetColorPalette)
                    {
                        _eventAggregator.PublishOnUIThread(new ColorPalettesApplyMessage(ColorUtilities.GetPremadeColorPalettes(), ColorUtilities.ColorPaletteType.Environment));
                    }

                    // Holds a single deferred refresh for the Import* sections, so importer
                    // settings are refreshed once after the loop instead of once per section.
                    RefreshSettingsMessage normalRefreshSettingsMessage = null;

                    foreach (ApplicationSettingsBase settingsBase in allSettings)
                    {
                        string sectionName = settingsBase.TryGetSettingsSectionDisplayName();

                        _eventAggregator.PublishOnUIThread(new ProcessingMessageMessage(string.Format($"{WindowsApplication.Current.TryFindResource("Resetting")}...", sectionName)));

                        // Rebuilt for each section with Accent set to false. Only an
                        // ApplicationSettings section can set it to true, and that flag decides
                        // whether the theme is refreshed.
                        Dictionary<string, bool> resetPropertiesDictionary = new Dictionary<string, bool>()
                        {
                            { nameof(ApplicationSettings.Accent), false }
                        };

                        // Sections with no display name, or with nothing checked, are skipped
                        // completely: they are not saved, no refresh is sent for them and they add
                        // no progress.
                        if (sectionName != null && previousSelectedSettingsList.TryGetValue(sectionName, out List<CompareSettingsPropertyItemViewModel> selectedSettingsList))
                        {
                            bool appSettings = settingsBase is ApplicationSettings;
                            foreach (var propertyItem in settingsBase.Properties)
                            {
                                // Only properties whose names appear among the checked items are
                                // reset; the section's other values stay as they are.
                                if (selectedSettingsList.Find(a => a.Name == ((SettingsProperty)propertyItem).Name) != null)
                                {
                                    if (appSettings && resetPropertiesDictionary.ContainsKey(((SettingsProperty)propertyItem).Name))
                                    {
                                        // True only if the current accent differs from its default
                                        // as text, for example current "Red" against default
                                        // "Blue". Resetting an accent that already has its default
                                        // value does not trigger a theme update.
                                        resetPropertiesDictionary[((SettingsProperty)propertyItem).Name] = settingsBase[((SettingsProperty)propertyItem).Name].ToString() != ((SettingsProperty)propertyItem).DefaultValue.ToString();
                                    }

                                    settingsBase[((SettingsProperty)propertyItem).Name] = ((SettingsProperty)propertyItem).DefaultValue;
                                }
                            }

                            // The reset values are saved for each section straight away, so a
                            // later exception does not undo the sections already handled.
                            settingsBase.Save();

                            if (settingsBase.GetType().Name.StartsWith("Import"))
                            {
                                // ??= keeps the message built for the first Import* section only;
                                // later Import* sections are saved but produce no message of their
                                // own.
                                normalRefreshSettingsMessage ??= new RefreshSettingsMessage(this, settingsBase);
                            }
                            else
                            {
                                _eventAggregator.PublishOnUIThread(new RefreshSettingsMessage(this, settingsBase));
                            }

                            // Reloads the application theme on the UI thread, then tells
                            // subscribers and the active viewer so they pick up the restored
                            // accent.
                            if (resetPropertiesDictionary[nameof(ApplicationSettings.Accent)])
                            {
                                Execute.OnUIThread(ApplicationProperties.UpdateTheme);
                                _eventAggregator.PublishOnUIThread(new UpdateThemeMessage());
                                WorkspaceViewModel?.UpdateActiveViewerVisibility();
                            }

                            progressCount += progressPerIncrement;
                            _eventAggregator.PublishOnUIThread(new ProcessingValueMessage(progressCount));
                        }
                    }

                    // The deferred refresh is sent once, then the importers view model reloads its
                    // own copy of the settings.
                    if (normalRefreshSettingsMessage != null)
                    {
                        _eventAggregator.PublishOnUIThread(normalRefreshSettingsMessage);
                        SettingsViewModel.ImportersViewModel.RefreshSettings();
                    }

                    // Refreshes the settings page and the bound CheckForUpdatesEnabled and
                    // SettingsDifferFromDefaults properties so they show the reset values.
                    SettingsViewModel.UpdateUI();

                    NotifyOfPropertyChange(() => CheckForUpdatesEnabled);
                    NotifyOfPropertyChange(() => SettingsDifferFromDefaults);

                    TelemetryManager.LogModifiedSettingsTelemetry();
                }
            }
            catch (Exception ex)
            {
                // The error text joins the localized heading and the exception message on separate
                // lines.
                Execute.OnUIThread(() => _messageBoxManager.Show(WindowsApplication.Current.TryFindResource("ResetSettingsException").ToString() + Environment.NewLine + ex.Message, WindowsApplication.Current.TryFindResource("Error").ToString(), 
                 MessageBoxButton.OK, MessageBoxImage.Warning, null, true));
            }
        }

        /// <summary>
        /// Reads settings from _importSettingsLoadedFile, which must be set beforehand. It drops
        /// imported values that the matching options cannot take, lets the user choose what to
        /// apply, and then refreshes every section. The confirmation box appears only when the
        /// apply step finished without an exception.
        /// </summary>
        private void ImportSettingsPrivate()
        {
            bool settingsImport = false;
            try
            {
                var allSettingsDictionary = SettingsExtensions.ExtractImportedSettingsBySettingsBase(_importSettingsLoadedFile);
                // FirstOrDefault on the key/value pairs gives a null Value when no
                // ApplicationSettings section was imported; TransformApplicationSettings then
                // returns at once.
                var appSettings = allSettingsDictionary.FirstOrDefault(b => b.Key is ApplicationSettings).Value;
                TransformApplicationSettings(appSettings);

                // Extraction counts as the whole job, so the progress bar reads 100 before the
                // dialog opens.
                _eventAggregator.PublishOnUIThread(new ProcessingValueMessage(100));
                
                CompareSettingsDialogViewModel compareSettingsDialogViewModel = new CompareSettingsDialogViewModel(_eventAggregator, allSettingsDictionary, false, CompareSettingsDialogViewModel.CompareSettingsMode.Import);
                
                bool? result = null;
                Execute.OnUIThread(() => result = _windowManager.ShowDialog(compareSettingsDialogViewModel));
                if (result == true)
                {
                    // Writes the values the user accepted. Each section is then refreshed with a
                    // null sender, unlike the reset path, which passes this.
                    SettingsExtensions.ApplyImportedSettingsBySettingsBase(allSettingsDictionary);

                    foreach (var keyValuePair in allSettingsDictionary)
                    {
                        _eventAggregator.PublishOnUIThread(new RefreshSettingsMessage(null, keyValuePair.Key));
                        // The theme is refreshed only when the imported Accent entry was selected
                        // in the dialog; sections without an Accent entry, or with a null list,
                        // are skipped.
                        var accentProperties = keyValuePair.Value?.FirstOrDefault(a => a.Name == nameof(ApplicationSettings.Accent));
                        if (accentProperties?.IsSelected ?? false)
                        {
                            Execute.OnUIThread(ApplicationProperties.UpdateTheme);
                            _eventAggregator.PublishOnUIThread(new UpdateThemeMessage());
                            WorkspaceViewModel?.UpdateActiveViewerVisibility();
                        }
                    }

                    TelemetryManager.LogModifiedSettingsTelemetry();
                    settingsImport = true;
                }
            }
            catch (Exception ex)
            {
                Execute.OnUIThread(() => _messageBoxManager.Show((string)WindowsApplication.Current.TryFindResource("ImportSettingsException") + Environment.NewLine + ex.Message, (string)WindowsApplication.Current.TryFindResource("Error"), 
                    MessageBoxButton.OK, MessageBoxImage.Warning, null, true));
            }

            // Checked outside the try, so the confirmation never follows the error box and never
            // appears after a cancelled dialog.
            if (settingsImport)
            {
                Execute.OnUIThread(() => _messageBoxManager.Show((string)WindowsApplication.Current.TryFindResource("OverriddenSettings"), (string)WindowsApplication.Current.TryFindResource("Information"), MessageBoxButton.OK, MessageBoxImage.Information, null, true));
            }
        }

        /// <summary>
        /// Lets the user choose properties from every settings section, including sections that are
        /// not open, and writes the chosen ones to a file picked in a save dialog. Cancelling the
        /// save dialog publishes ProcessingFinishedMessage and returns without writing anything.
        /// </summary>
        private void ExportSettingsPrivate()
        {
            bool exportSettings = false;
            List<ApplicationSettingsBase> allSettingsSections = SettingsExtensions.AllSettingsSections;
            var allSettings = new Dictionary<ApplicationSettingsBase, List<SettingsExtensions.CompareSettingsPropertyInfo>>();

            foreach (ApplicationSettingsBase settingsBase in allSettingsSections)
            {
                // Each section is compared with its defaults so the dialog can show which values
                // differ; the IsSelected flags on these lists record the user's choice.
                allSettings.Add(settingsBase, settingsBase.GetSettingsCompareWithDefaultsList());
            }

            CompareSettingsDialogViewModel compareSettingsDialogViewModel = new CompareSettingsDialogViewModel(_eventAggregator, allSettings, false, CompareSettingsDialogViewModel.CompareSettingsMode.Export);

            bool? result = null;
            Execute.OnUIThread(() => result = _windowManager.ShowDialog(compareSettingsDialogViewModel));
            if (result == true)
            {
                string exportFile = null;

                // The save dialog is built and shown on the UI thread, owned by the main window.
                // exportFile stays null unless the user confirms a file.
                Execute.OnUIThread(() => 
                {
                    SaveFileDialog saveFileDialog = new SaveFileDialog()
                    {
                        Filter = WindowsApplication.Current.TryFindResource("ExportSettingsDialogFilter").ToString(),
                        Title = WindowsApplication.Current.TryFindResource("ExportSettings").ToString(),
                        RestoreDirectory = true,
                    };

                    if(saveFileDialog.ShowDialog(System.Windows.Application.Current.MainWindow) == true)
                    {
                        exportFile = saveFileDialog.FileName;
                    }
                });

                if (string.IsNullOrEmpty(exportFile))
                {
                    _eventAggregator.PublishOnUIThread(new ProcessingFinishedMessage());
                    return;
                }

                // The chosen path is stored in _exportSettingsLoadedFile before writing, so it is
                // kept even when the export then fails.
                _exportSettingsLoadedFile = exportFile;

                try
                {
                    var allSettingsDictionary = new Dictionary<ApplicationSettingsBase, List<string>>();
                    
                    foreach(var keyValuePair in allSettings)
                    {
                        // Only the selected property names of each section are exported; sections
                        // with no selection are left out of the file completely.
                        var settingsToExport = keyValuePair.Value.Where(a => a.IsSelected);
                        if (settingsToExport.Any())
                        {
                            allSettingsDictionary.Add(keyValuePair.Key, settingsToExport.Select(a => a.Name).ToList());
                        }
                    }
                    
                    SettingsExtensions.ExportGivenSettingsBySettingsBase(_exportSettingsLoadedFile, allSettingsDictionary);

                    SettingsViewModel.UpdateUI();

                    _eventAggregator.PublishOnUIThread(new ProcessingValueMessage(100));

                    exportSettings = true;
                }
                catch (Exception ex)
                {
                    Execute.OnUIThread(() => _messageBoxManager.Show((string)WindowsApplication.Current.TryFindResource("ExportSettingsException") + Environment.NewLine + ex.Message, (string)WindowsApplication.Current.TryFindResource("Error"), 
                        MessageBoxButton.OK, MessageBoxImage.Warning, null, true));
                }

                // Set only after ExportGivenSettingsBySettingsBase returned and the UI was
                // refreshed, so a failed export shows just the error box.
                if (exportSettings)
                {
                    Execute.OnUIThread(() => _messageBoxManager.Show((string)WindowsApplication.Current.TryFindResource("OverriddenSettings"), (string)WindowsApplication.Current.TryFindResource("Information"), MessageBoxButton.OK, MessageBoxImage.Information, null, true));
                }
            }
        }

        /// <summary>
        /// Puts each imported application value that its viewer option cannot take back to its old
        /// value. Values with no matching option, and options of other kinds, pass through
        /// unchanged. A null list is a no-op.
        /// </summary>
        private void TransformApplicationSettings(List<SettingsExtensions.CompareSettingsPropertyInfo> applicationSettings)
        {
            if (applicationSettings == null)
            {
                return;
            }

            foreach (SettingsExtensions.CompareSettingsPropertyInfo compareSettings in applicationSettings)
            {
                // Options are looked up by name among the 3D viewer options only; a name that is
                // not found gives null, which neither type test below matches.
                OptionViewModel optionViewModel = SettingsViewModel.Viewer3DSettingsViewModel.OptionViewModels.FirstOrDefault(a => a.OptionModel.OptionName == compareSettings.Name);
                if (optionViewModel is EnumOptionViewModel enumOption)
                {
                    var mod = compareSettings.Value.ToString();
                    // An enum value is kept only if its text equals one of the option's keys;
                    // otherwise the old value is restored.
                    if (enumOption.EnumViewModels.All(a => a.Key.ToString() != mod))
                    {
                        compareSettings.Value = compareSettings.OldValue;
                    }
                }
                else if (optionViewModel is DoubleOptionViewModel option)
                {
                    // The unboxing cast expects a boxed double; any other type throws, and
                    // ImportSettingsPrivate's catch handles it.
                    double val = (double)compareSettings.Value;
                    // The bounds are inclusive. For example, with Minimum 0 and Maximum 10 a value
                    // of 10 is kept and 12 reverts to OldValue.
                    if (val < option.Minimum || val > option.Maximum)
                    {
                        compareSettings.Value = compareSettings.OldValue;
                    }
                }
            }
        }

        /// <summary>
        /// Activation of the whole application is forwarded to the workspace. ApplicationCurrentOnDeactivated
        /// sends false.
        /// </summary>
        private void ApplicationCurrentOnActivated(object sender, EventArgs e)
        {
            WorkspaceViewModel.SetMainApplicationActivated(true);
        }

        private void ApplicationCurrentOnDeactivated(object sender, EventArgs e)
        {
            WorkspaceViewModel.SetMainApplicationActivated(false);
        }

        /// <summary>
        /// Runs the teardown only when no earlier handler has cancelled the close. The handler
        /// gives control back to WPF at the await, so the close does not wait for CloseAllDocuments
        /// to finish.
        /// </summary>
        private async void OnMainViewWindowClosing(object sender, CancelEventArgs e)
        {
            if(e.Cancel == true)
            {
                return;
            }

            // Stops the inactivity and idle tracking, stops receiving aggregator messages and
            // shuts down the pipe scheduler before the documents are closed. Dispose(bool) repeats
            // these same steps.
            _inactivityTimerManager.DisableInactivityTimer();
            IdleDetectionUtilities.EndTrackingUserActivity();
            _eventAggregator.Unsubscribe(this);
            _pipeCommunicationScheduler.Shutdown();
            if (_mainView != null)
            {
                // Detaching itself means this handler cannot run a second time if another close
                // follows.
                _mainView.Closing -= OnMainViewWindowClosing;
            }

            // Saves the placement that OnViewLoaded restores on the next start.
            SaveWindowLocationAndState();

            await WorkspaceViewModel.CloseAllDocuments();
        }

        /// <summary>
        /// Reopens a just-saved file as a Centro document without adding it to the recent-files
        /// list, and keeps the save's FileSettingsOption. A null path does nothing.
        /// </summary>
        private async Task HandleMessage(SavedFileMessage message)
        {
            if (message.Path != null)
            {
                await _eventAggregator.PublishOnUIThreadAsync(new OpenCentroFileMessage(message.Path, addToMRU: false)
                {
                    FileSettingsOption = message.FileSettingsOption,
                });
            }
        }

        /// <summary>
        /// Builds the presets prompt owned by the main window, or with no owner when
        /// parentToMainApplication is false; totalFiles is 0 unless the caller gives it.
        /// </summary>
        private PresetsPromptViewModel CreatePresetsPrompt(ImporterPerformancePresetOptionModel.PerformanceMode type, string value, ImportModel importModel, ImportersViewModel importersViewModel, bool parentToMainApplication = true, int totalFiles = 0)
        {
            return new PresetsPromptViewModel(_eventAggregator, importersViewModel, importModel, type, value, totalFiles)
            {
                Parent = parentToMainApplication ? System.Windows.Application.Current.MainWindow : null,
            };
        }
#endregion
#region MainView
        protected override void OnViewLoaded(object view)
        {
            // The thread check is taken once at the start; it decides whether the main window is
            // assigned and whether placement is restored and handlers are attached.
            bool isUIThread = WindowsApplication.Current.CheckAccess();

            // A view that is not a Window is ignored completely, including the base call.
            if (!(view is Window window))
            {
                return;
            }

            if (isUIThread)
            {
                WindowsApplication.Current.MainWindow = window;
            }

            base.OnViewLoaded(view);
            _mainView = (MainView)view;

            // The busy indicator covers the window and takes its content template from the view's
            // resources; the IsBusyChangedEvent handler is attached at once.
            BusyIndicatorManager = BusyIndicatorManager.CreateBusyIndicator(window, BusyIndicatorViewModel, (ContentControl)_mainView.TryFindResource("BusyIndicatorContentWithCancelButtonDataTemplate"));
            BusyIndicatorManager.IsBusyChangedEvent += OnIsBusyChanged;

            if (isUIThread && WindowsApplication.Current.MainWindow != null)
            {
                NativeMethods.WINDOWPLACEMENT windowPlacement = new NativeMethods.WINDOWPLACEMENT();
                // Win32 SetWindowPlacement expects Length to hold the structure's size.
                windowPlacement.Length = Marshal.SizeOf(windowPlacement);
                windowPlacement.Flags = 0;
                // Builds the restore rectangle from the saved position and size, for example Left
                // 100, Top 50, Width 1200, Height 800 give the rectangle 100, 50, 1300, 850.
                windowPlacement.NormalPosition = new NativeMethods.RECT()
                {
                    Left = (int)Settings.Default.Left,
                    Top = (int)Settings.Default.Top,
                    Right = (int)(Settings.Default.Left + Settings.Default.Width),
                    Bottom = (int)(Settings.Default.Top + Settings.Default.Height),
                };
                // Only a saved Maximized state restores maximized; every other saved state opens
                // as a normal window.
                windowPlacement.ShowCmd = Settings.Default.WindowState == WindowState.Maximized ? (int)ShowWindowCommands.MAXIMIZE : (int)ShowWindowCommands.NORMAL;
                NativeMethods.SetWindowPlacement(new WindowInteropHelper(WindowsApplication.Current.MainWindow).Handle, ref windowPlacement);
                
                // The inactivity timer runs only for a licensed product.
                if (License.ProductState.IsLicensed)
                {
                    _inactivityTimerManager.EnableInactivityTimer();
                }

                _mainView.Closing += OnMainViewWindowClosing;
                // The window's keys, dropped files and tab changes reach their handlers here.
                _mainView.KeyDown += (sender, e) => OnKeyDown(e);
                // Drops and tab changes reach their handlers only when the view loaded on the UI
                // thread, since these hooks are inside that branch.
                _mainView.Drop += (sender, e) => OnDropFile(e);
                _mainView.MainTabControl.SelectionChanged += OnSelectionChanged;
            }
        }

        protected override void OnViewAttached(object view, object context)
        {
            if (!(view is Window window))
            {
                return;
            }

            // Startup work is deferred until the window's content has first rendered.
            window.ContentRendered += OnMainViewContentRendered;            
        }

        private void OnMainViewContentRendered(object sender, EventArgs e)
        {
            if (!(sender is Window window))
            {
                return;
            }

            // Detaching first makes the startup steps below run only once, even if ContentRendered
            // fires again.
            window.ContentRendered -= OnMainViewContentRendered;

            // Creates the updater, sets up the pipe server and client, shows the telemetry
            // disclaimer, then checks for a license update, in that order.
            _updater = new Updater(_eventAggregator);
            InitializePipeServerAndClient();
            ShowTelemetryDisclaimer();
            CheckLicenseUpdate();
        }
#endregion
#region Dispose
        /// <summary>
        /// The _disposed flag makes repeated calls no-ops. Managed objects are released only when
        /// disposing is true, but the flag is set either way.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            { return; }

            if (disposing)
            {
                // Repeats the closing teardown, so disposing without closing the window still
                // stops the timers, message handling and pipe scheduler.
                _inactivityTimerManager.DisableInactivityTimer();
                IdleDetectionUtilities.EndTrackingUserActivity();
                _eventAggregator.Unsubscribe(this);
                _pipeCommunicationScheduler.Shutdown();
                if (_mainView != null)
                {
                    _mainView.Closing -= OnMainViewWindowClosing;
                }
                // The child view models, updater, viewer status manager and script countdown timer
                // are released. The timer field is cleared so it is not used after disposal.
                WorkspaceViewModel?.Dispose();
                HomeViewModel.Dispose();
                _updater?.Dispose();
                ViewerStatusManager.Shutdown();
                _scriptExecutionCountDownTimer?.Dispose();
                _scriptExecutionCountDownTimer = null;
                LibraryViewModel?.Dispose();
                // Detaches the application-level activation handlers so they stop forwarding to
                // the workspace after disposal.
                WindowsApplication.Current.Activated -= ApplicationCurrentOnActivated;
                WindowsApplication.Current.Deactivated -= ApplicationCurrentOnDeactivated;
            }
            _disposed = true;
        }
#endregion    
    }    
}
