/*
 * Drives the application-wide options tab by reading and writing three settings stores:
 * ApplicationSettings, SharedSettings and Common.Properties.Settings. The constructor builds the
 * option models, wraps each setting in an option view model, places those in tooltip-keyed groups
 * and copies every group's options into the inherited OptionViewModels list. ApplySettings first
 * works out which areas changed, then saves all three stores, recomputes the pending state and
 * publishes refresh messages. Only after that does it publish the follow-up messages for language,
 * theme, update frequency, custom update URL and shared settings. ResetToDefault asks for
 * confirmation through a compare dialog before DoResetToDefault restores defaults, and the two
 * Handle methods keep this tab in step with changes made elsewhere.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using SpinFire.Common.Properties;
using SpinFire.Common.Utilities;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.UI.Graphics.ViewModels;
using SpinFire.UI.Options.Models;

namespace SpinFire.UI.Options.ViewModels
{
    /// <summary>
    /// Application Settings view model.
    /// <see cref="SettingsViewModel"/>
    /// </summary>
    public class ApplicationSettingsViewModel : TabSettingsViewModel,
        IHandle<Common.Messages.RefreshSettingsMessage>,
        IHandle<Common.Messages.UpdateLanguageMessage>
    {
        ///<summary>
        /// Frequency updates.
        /// </summary>
        public enum UpdateFrequency
        {
            /// <summary>
            /// The two choices that are not periodic have negative values. The periodic ones have
            /// positive values 1, 7 and 30, which grow with the period named. Each trailing comment
            /// gives the display text for that member.
            /// </summary>
            OnlyManual = -2, //"Only Manual Check Updates"
            Never = -1, //"Never"
            EveryDay = 1, //"Every 1 Day"
            EveryWeek = 7, //"Every 1 Week"
            EveryMonth = 30 //"Every 1 Month"
        }

        /// <summary>
        /// Kept as a field, unlike most other option view models, because
        /// Handle(UpdateLanguageMessage) must reach it after construction to push a new language
        /// key into it.
        /// </summary>
        private readonly LocalizedStringListOptionViewModel _languageOptionViewModel;
        /// <summary>
        /// Built from the application model and the accent option view model. It supplies
        /// ThemeOptionModel and LanguageOptionModel, which are used in the theme and language
        /// groups.
        /// </summary>
        private readonly SettingsModel _settingsModel;
        /// <summary>
        /// These three read-only accessors expose the constructor-built fields without allowing
        /// them to be replaced.
        /// </summary>
        public ApplicationSettingsModel ApplicationSettingsModel => _applicationSettingsModel;
        public SharedSettingsModel SharedSettingsModel => _sharedSettingsModel;
        /// <summary>
        /// Holds the groups in the order the constructor adds them, and that order is also the
        /// order of OptionViewModels. CheckForPendingChanges walks this list.
        /// </summary>
        public List<ApplicationSettingsGroupItemViewModel> OptionGroupsViewModels => _optionGroupsViewModels;

        /// <summary>
        /// Assigned once in the constructor and never replaced. The later fields depend on this
        /// model existing first.
        /// </summary>
        private readonly ApplicationSettingsModel _applicationSettingsModel;
        private readonly SharedSettingsModel _sharedSettingsModel;
        private readonly List<ApplicationSettingsGroupItemViewModel> _optionGroupsViewModels;
        /// <summary>
        /// Determines if the application settings differ from their defaults.
        /// </summary>
        public override bool SettingsDifferFromDefaults => ApplicationSettings.Default.CheckSettingsDifferFromDefaults();

        /// <summary>
        /// Resets UI to default values.
        /// </summary>
        public void DoResetToDefault()
        {
            //grab current values
            var bkgColor = ApplicationSettings.Default.Properties["Accent"]?.GetCurrentValue()?.ToString();
            // Falls back to true when the property or its current value is null, so a missing
            // entry leaves the prompt enabled. The bool casts that follow need a non-null value to
            // be a bool.
            var expiringLicensePrompt = ApplicationSettings.Default.Properties["ShowExpiringLicenseDialog"]?.GetCurrentValue() ?? true;
            
            //reset to default and before applying, restore from previous state
            ApplicationSettings.Default.Reset();
            // Reset restores every setting, including this prompt flag, so the captured value is
            // written back. Save is called here only when the reset actually changed the flag;
            // otherwise nothing is written at this point.
            if (ApplicationSettings.Default.ShowExpiringLicenseDialog != (bool)expiringLicensePrompt)
            {
                ApplicationSettings.Default.ShowExpiringLicenseDialog = (bool)expiringLicensePrompt;
                ApplicationSettings.Default.Save();
            }

            // The order is: refresh this tab, raise the binding notification, then broadcast.
            // Handle(RefreshSettingsMessage) ignores messages whose Sender is this instance, so
            // the broadcast does not cause a second refresh here.
            RefreshSettings();
            NotifyOfPropertyChange(() => SettingsDifferFromDefaults);
            _events.PublishOnUIThread(new Common.Messages.RefreshSettingsMessage(this, ApplicationSettings.Default));

            //update background if needed
            if (bkgColor != ApplicationSettings.Default.Properties["Accent"]?.GetCurrentValue()?.ToString())
            {
                // Runs only when the Accent string differs from the one captured before the reset.
                // If the default accent equals the current one, the theme is left alone and no
                // UpdateThemeMessage is sent.
                Common.Utilities.ApplicationProperties.UpdateTheme();
                _events.PublishOnUIThread(new Common.Messages.UpdateThemeMessage());
            }
        }

        /// <summary>
        /// Resets UI to default values.
        /// </summary>
        public void ResetToDefault()
        {
            // Builds a dialog in Reset mode that lists each setting of the section next to its
            // default. The second constructor argument is passed as null.
            var result = new Common.ViewModels.CompareSettingsDialogViewModel(_events, null,
                    ApplicationSettings.Default.TryGetSettingsSectionDisplayName(),
                    ApplicationSettings.Default.GetSettingsCompareWithDefaultsList(),
                    Common.ViewModels.CompareSettingsDialogViewModel.CompareSettingsMode.Reset);

            // ShowDialog returns a nullable bool, and only an explicit true proceeds. Both false
            // and null cancel, so nothing is reset and no telemetry is logged.
            if (_windowManager.ShowDialog(result) == true)
            {
                DoResetToDefault();
                Common.Managers.TelemetryManager.LogModifiedSettingsTelemetry();
            }
        }

        /// <summary>
        /// Updates UI.
        /// </summary>
        public void UpdateUI()
        {
            // The pattern match picks the wrapper type. When Settings is any other type, the
            // method does nothing, including skipping RefreshSettings.
            if (ApplicationSettingsModel.Settings is SpinFire.Graphics.Models.ApplicationSettingsWrapper applicationSettingsWrapper)
            {
                // The wrapper updates its UI first, then this tab reloads its options so the two
                // agree.
                applicationSettingsWrapper.UpdateUI();
                RefreshSettings();
            }
        }
        /// <summary>
        /// Applies settings.
        /// </summary>
        public void ApplySettings()
        {
            // The base apply step runs before the change flags are computed. Each flag below is
            // true when GetCurrentValue for a named property disagrees with the matching typed
            // property on the settings object. All flags are captured before any Save call.
            base.ApplySettings();

            //update options if they have been updated
            var sharedSettingsChanged = Common.Properties.SharedSettings.Default.Properties["SharedSettingsEnabled"].GetCurrentValue().Equals(Common.Properties.SharedSettings.Default.SharedSettingsEnabled) == false
                || Common.Properties.SharedSettings.Default.SharedSettingsEnabled && Common.Properties.SharedSettings.Default.Properties["SharedSettingsDirectoryPath"].GetCurrentValue().Equals(Common.Properties.SharedSettings.Default.SharedSettingsDirectoryPath) == false;
            // The language flag covers only LanguageKey in Common.Properties.Settings. When true,
            // it triggers UpdateLanguage and UpdateLanguageMessage after the refresh messages.
            var languageSettingsChanged = Common.Properties.Settings.Default.Properties["LanguageKey"].GetCurrentValue().Equals(Common.Properties.Settings.Default.LanguageKey) == false;
            // The background flag spans two stores: Accent in ApplicationSettings and Theme in
            // Common.Properties.Settings. A change to either one re-applies the theme.
            var backgroundSettingsChanged = ApplicationSettings.Default.Properties["Accent"].GetCurrentValue().Equals(ApplicationSettings.Default.Accent) == false
                || Common.Properties.Settings.Default.Properties["Theme"].GetCurrentValue().Equals(Common.Properties.Settings.Default.Theme) == false;
            // Only FrequencyOfUpdates feeds this flag, which leads to a
            // FrequencyUpdateChangedMessage.
            var frequencyUpdateChanged = ApplicationSettings.Default.Properties["FrequencyOfUpdates"].GetCurrentValue().Equals(ApplicationSettings.Default.FrequencyOfUpdates) == false;
            // Because && binds tighter than ||, a URL edit counts only while the feature is
            // enabled, whereas toggling the enabled flag always counts. For example, changing the
            // URL while CustomUpdatesURLEnabled is false leaves the flag false. The
            // sharedSettingsChanged test above follows the same pattern for the shared directory
            // path.
            var customUpdateChanged = ApplicationSettings.Default.Properties["CustomUpdatesURLEnabled"].GetCurrentValue().Equals(ApplicationSettings.Default.CustomUpdatesURLEnabled) == false
                || ApplicationSettings.Default.CustomUpdatesURLEnabled && ApplicationSettings.Default.Properties["CustomUpdatesURL"].GetCurrentValue().Equals(ApplicationSettings.Default.CustomUpdatesURL) == false;

            //save settings
            SharedSettings.Default.Save();
            // All three stores are saved on every apply, whether or not a flag is set.
            ApplicationSettings.Default.Save();
            Common.Properties.Settings.Default.Save();

            // Recomputes AreOptionsValid and HasPendingChanges from the option view models now
            // that the values are saved.
            CheckForPendingChanges();

            // SettingsDifferFromDefaults is a computed property with no backing field, so bindings
            // only see the new result after this notification.
            NotifyOfPropertyChange(() => SettingsDifferFromDefaults);

            // One refresh message is sent per store, each carrying this instance as Sender.
            // Subscribers can tell the stores apart by the Settings payload, which is how Handle
            // below filters for ApplicationSettings.
            _events.PublishOnUIThread(new Common.Messages.RefreshSettingsMessage(this, ApplicationSettings.Default));
            _events.PublishOnUIThread(new Common.Messages.RefreshSettingsMessage(this, SharedSettings.Default));

            //has to be after we notify subscribers
            if (languageSettingsChanged == true)
            {
                // The application-wide language update happens before the message goes out, so
                // subscribers read the new language. Handle(UpdateLanguageMessage) in this class
                // reacts to this message type.
                Common.Utilities.ApplicationProperties.UpdateLanguage();
                _events.PublishOnUIThread(new Common.Messages.UpdateLanguageMessage());
            }

            if (backgroundSettingsChanged == true)
            {
                // Same pattern as the language step: apply the theme globally, then tell
                // subscribers.
                Common.Utilities.ApplicationProperties.UpdateTheme();
                _events.PublishOnUIThread(new Common.Messages.UpdateThemeMessage());
            }

            if (frequencyUpdateChanged == true)
            {
                // This message carries no data. It is sent only when the frequency flag computed
                // earlier is true.
                _events.PublishOnUIThread(new Common.Messages.FrequencyUpdateChangedMessage());
            }

            if (customUpdateChanged == true)
            {
                // Also carries no data, and is sent only when the enabled flag changed or the URL
                // changed while the feature is enabled.
                _events.PublishOnUIThread(new Common.Messages.CustomUpdatesURLMessage());
            }

            if (sharedSettingsChanged == true)
            {
                // The availability flag is set synchronously, before the background reload starts,
                // so code running while the task is in progress already sees the new enabled
                // state.
                Common.Utilities.ApplicationProperties.IsSharedSettingsAvailable_PrivateSet = Common.Properties.SharedSettings.Default.SharedSettingsEnabled;
                // StartNew runs the reload of all settings sections on a pool thread, and messages
                // from it are published with PublishOnUIThread. ContinueWith with default options
                // runs after the task ends, whether or not it threw.
                System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    Common.Utilities.SettingsExtensions.ReloadAllSettingsSections(_events);
                    _events.PublishOnUIThread(new Common.Messages.SharedSettingsChangedMessage());
                    // Viewer3DSettings is saved only after every section has been reloaded and the
                    // shared-settings message has been queued.
                    Viewer3DSettings.Default.Save();
                }).ContinueWith((Task) =>
                {
                    // The continuation can run on a pool thread. Publishing goes through
                    // PublishOnUIThread, and property notifications are dispatched with
                    // Execute.OnUIThread.
                    _events.PublishOnUIThread(new Common.Messages.UpdateTopItemsUIMessage());
                    Execute.OnUIThread(() =>
                    {
                        // Re-raises IsEnabled for every option on the tab, so bindings read it
                        // again now that the shared settings state has changed.
                        foreach (var s in OptionViewModels)
                            s.NotifyOfPropertyChange(() => s.IsEnabled);
                    });
                });
            }

            // Telemetry is logged on every apply, even when none of the change flags were set.
            Common.Managers.TelemetryManager.LogModifiedSettingsTelemetry();
        }

        /// <summary>
        /// Checks if pending changes are available, and determines if apply button is greyed or not.
        /// </summary>
        public override void CheckForPendingChanges()
        {
            // Validity starts true, and the first option carrying an error text turns it false.
            AreOptionsValid = true;
            bool atLeastOneOptionIsUpdatable = false;
            // Groups are visited in the order the constructor added them.
            foreach (var option in OptionGroupsViewModels)
            {
                // Several options in a group can share one settings object, so Distinct checks
                // each object only once. If any of them reports pending changes among its unlocked
                // options, the group counts as updatable.
                if (option.OptionsViewModels.Select(o => o.OptionModel.ImportExportModel.Settings).Distinct().Any(s => s.IsUnlockedOptionNamesHasPendingChanges()))
                {
                    atLeastOneOptionIsUpdatable = true;
                }

                foreach (var optionViewModel in option.OptionsViewModels)
                {
                    // The first non-empty Error ends the whole scan. AreOptionsValid becomes
                    // false, and HasPendingChanges keeps whatever value it had before this call.
                    if (string.IsNullOrEmpty(optionViewModel.Error) == false)
                    {
                        AreOptionsValid = false;
                        return;
                    }
                    else if (atLeastOneOptionIsUpdatable == false)
                    {
                        // The flag is only assigned while it is still false, so the first pending
                        // option makes it stick as true. For example, if group one is clean and
                        // the second option of group two is pending, the scan ends with true,
                        // provided no later option has an error.
                        atLeastOneOptionIsUpdatable = optionViewModel.ValueHasPendingChanges;
                    }
                }
            }

            // Reached only when no option had an error. If every option and settings object is
            // unchanged, the result is false.
            HasPendingChanges = atLeastOneOptionIsUpdatable;
        }
        /// <summary>
        /// Handles <see cref="Common.Messages.RefreshSettingsMessage"/>.
        /// </summary>
        public void Handle(Common.Messages.RefreshSettingsMessage message)
        {
            // Skips the messages this instance publishes itself, and any message whose Settings
            // payload is not ApplicationSettings, such as the SharedSettings refresh.
            if (message.Sender != this && message.Settings is ApplicationSettings)
            {
                RefreshSettings();
                NotifyOfPropertyChange(() => SettingsDifferFromDefaults);
            }
        }
        /// <summary>
        /// Handles <see cref="Common.Messages.UpdateLanguageMessage"/> to refresh <see cref="ApplicationSettingsViewModel._languageOptionViewModel"/>
        /// </summary>
        /// <param name="message"></param>
        public void Handle(Common.Messages.UpdateLanguageMessage message)
        {
            // The stored key is copied only when the string form differs, so a matching value is
            // never reassigned.
            if (_languageOptionViewModel.Value.ToString() != Common.Properties.Settings.Default.LanguageKey)
            {
                _languageOptionViewModel.Value = Common.Properties.Settings.Default.LanguageKey;
            }
        }

        /// <summary>
        /// Collaborators are passed to the base class first, because many option view models
        /// created below receive the same events instance and this view model as their owner.
        /// </summary>
        public ApplicationSettingsViewModel(Caliburn.Micro.IWindowManager windowManager, Caliburn.Micro.IEventAggregator events) : base(windowManager, events)
        {
            // Created first, because the accent option model it holds is needed to build the
            // accent option view model and _settingsModel.
            _applicationSettingsModel = new ApplicationSettingsModel();

            // setup application, input category option style types
            var accentOptionViewModel = AccentListOptionViewModel.CreateOptionViewModel(ApplicationSettingsModel.AccentOptionModel,
                                                                                        ControlzEx.Theming.ThemeManager.Current.ColorSchemes.ToList(), events, this);

            // The same accent option view model instance goes into _settingsModel and into the
            // theme group below. A change to it is therefore seen in both places.
            _settingsModel = new SettingsModel(ApplicationSettingsModel, accentOptionViewModel);
            // The shared settings model is separate from the application model. Its two option
            // models feed the shared settings group near the end.
            _sharedSettingsModel = new SharedSettingsModel();
            _optionGroupsViewModels = new List<ApplicationSettingsGroupItemViewModel>();

            // Each group receives the events aggregator, its option list, a tooltip resource key
            // and a final bool argument. That argument is true for every group except shared
            // settings, which passes the process elevation state instead.
            OptionGroupsViewModels.Add(new ApplicationSettingsGroupItemViewModel(events, new List<OptionViewModel>()
                {
                    OptionViewModel.CreateOptionViewModel(_settingsModel.ThemeOptionModel, events, this),
                    accentOptionViewModel
                },
                "ThemeToolTip", true));

            // A single-option group for the update frequency. That option's changes feed
            // frequencyUpdateChanged in ApplySettings.
            OptionGroupsViewModels.Add(new ApplicationSettingsGroupItemViewModel(events, new List<OptionViewModel>()
                {
                    OptionViewModel.CreateOptionViewModel(ApplicationSettingsModel.FrequencyOfUpdatesOptionModel, events, this)
                },
               "FrequencyOfUpdatesToolTip", true));

            OptionGroupsViewModels.Add(new ApplicationSettingsGroupItemViewModel(events, new List<OptionViewModel>()
                {
                    OptionViewModel.CreateOptionViewModel(ApplicationSettingsModel.HistoryCountOptionModel, events, this)
                },
               "HistoryCountToolTip", true));

            // The undo enable switch and the undo limit share one group, and therefore one tooltip
            // key.
            OptionGroupsViewModels.Add(new ApplicationSettingsGroupItemViewModel(events,
                                                                                 new List<OptionViewModel>()
                                                                                     {
                                                                                         OptionViewModel.CreateOptionViewModel(
                                                                                                 ApplicationSettingsModel.LimitUndoRedoIsEnabledOptionModel,
                                                                                                 events, this),
                                                                                         OptionViewModel.CreateOptionViewModel(
                                                                                                 ApplicationSettingsModel.LimitUndoRedoOptionModel,
                                                                                                 events, this)
                                                                                     },
                                                                                 "LimitUndoRedoToolTip", true));

            // The notification switch, duration and time limit are grouped under one tooltip key.
            OptionGroupsViewModels.Add(new ApplicationSettingsGroupItemViewModel(events,
                                                                                 new List<OptionViewModel>()
                                                                                 {
                                                                                     OptionViewModel
                                                                                         .CreateOptionViewModel(
                                                                                             ApplicationSettingsModel.NotificationIsEnabledOptionModel,
                                                                                             events, this),
                                                                                     OptionViewModel
                                                                                         .CreateOptionViewModel(
                                                                                             ApplicationSettingsModel.NotificationDurationOptionModel,
                                                                                             events, this),
                                                                                     OptionViewModel
                                                                                         .CreateOptionViewModel(
                                                                                             ApplicationSettingsModel.NotificationTimeLimitOptionModel,
                                                                                             events, this)
                                                                                 },
                                                                                 "NotificationToolTip", true));

            // Each of the following groups wraps a single application option with its own tooltip
            // key. All are added in order, which fixes their position in OptionViewModels.
            OptionGroupsViewModels.Add(new ApplicationSettingsGroupItemViewModel(events,
                                                                                 new List<OptionViewModel>
                                                                                 {
                                                                                     OptionViewModel
                                                                                         .CreateOptionViewModel(
                                                                                             ApplicationSettingsModel.CameraTransactionsUndoRedoEnabledOptionModel,
                                                                                             events, this)
                                                                                 },
                                                                                 "CameraTransactionsUndoRedoEnabledToolTip", true));

            OptionGroupsViewModels.Add(new ApplicationSettingsGroupItemViewModel(events,
                                                                                 new List<OptionViewModel>
                                                                                 {
                                                                                     OptionViewModel
                                                                                         .CreateOptionViewModel(
                                                                                             ApplicationSettingsModel.ClassicSelectionModeEnabledOptionModel,
                                                                                             events, this),
                                                                                 },
                                                                                 "ClassicSelectionModeEnabledToolTip", true));

            OptionGroupsViewModels.Add(new ApplicationSettingsGroupItemViewModel(events,
                                                                                 new List<OptionViewModel>
                                                                                 {
                                                                                     OptionViewModel
                                                                                         .CreateOptionViewModel(
                                                                                             ApplicationSettingsModel.LockACT3DFilesEnabledOptionModel,
                                                                                             events, this),
                                                                                 },
                                                                                 "LockACT3DFilesToolTip", true));

            OptionGroupsViewModels.Add(new ApplicationSettingsGroupItemViewModel(events,
                                                                                 new List<OptionViewModel>
                                                                                 {
                                                                                     OptionViewModel
                                                                                         .CreateOptionViewModel(
                                                                                             ApplicationSettingsModel.OpenFilesInNewSfInstanceEnabledOptionModel,
                                                                                             events, this),
                                                                                 },
                                                                                 "OpenFilesInNewSfInstanceToolTip", true));

            OptionGroupsViewModels.Add(new ApplicationSettingsGroupItemViewModel(events,
                                                                                 new List<OptionViewModel>
                                                                                 {
                                                                                     OptionViewModel
                                                                                         .CreateOptionViewModel(
                                                                                             ApplicationSettingsModel.OperationOnFileDropOptionModel,
                                                                                             events, this),
                                                                                 },
                                                                                 "OperationOnFileDropToolTip", true));

            OptionGroupsViewModels.Add(new ApplicationSettingsGroupItemViewModel(events,
                                                                                 new List<OptionViewModel>
                                                                                 {
                                                                                     OptionViewModel
                                                                                         .CreateOptionViewModel(
                                                                                             ApplicationSettingsModel.ShowPresetsPromptOptionModel,
                                                                                             events, this),
                                                                                 },
                                                                                 "ShowPresetsPromptToolTip", true));

            OptionGroupsViewModels.Add(new ApplicationSettingsGroupItemViewModel(events,
                                                                                 new List<OptionViewModel>
                                                                                     {
                                                                                         OptionViewModel
                                                                                             .CreateOptionViewModel(
                                                                                                 ApplicationSettingsModel.ShowExpiringLicenseDialogOptionModel,
                                                                                                 events, this),
                                                                                     },
                                                                                 "ShowExpiringLicenseDialogToolTip", true));

            OptionGroupsViewModels.Add(new ApplicationSettingsGroupItemViewModel(events,
                                                                                 new List<OptionViewModel>
                                                                                 {
                                                                                     OptionViewModel
                                                                                         .CreateOptionViewModel(
                                                                                             ApplicationSettingsModel.ShowUpdateToCentroLatestVersionPromptOptionModel,
                                                                                             events, this),
                                                                                 },
                                                                                 "ShowUpdateToCentroLatestVersionPromptToolTip", true));

            OptionGroupsViewModels.Add(new ApplicationSettingsGroupItemViewModel(events,
                                                                                 new List<OptionViewModel>
                                                                                 {
                                                                                     OptionViewModel
                                                                                         .CreateOptionViewModel(
                                                                                             ApplicationSettingsModel.OptimizeMemoryEnabledOptionModel,
                                                                                             events, this),
                                                                                 },
                                                                                 "OptimizeMemoryToolTip", true));

            OptionGroupsViewModels.Add(new ApplicationSettingsGroupItemViewModel(events,
                                                                                 new List<OptionViewModel>
                                                                                 {
                                                                                     OptionViewModel
                                                                                         .CreateOptionViewModel(
                                                                                             ApplicationSettingsModel.ShowMemoryWarningOptionModel,
                                                                                             events, this),
                                                                                 },
                                                                                 "ShowMemoryWarningToolTip", true));

            OptionGroupsViewModels.Add(new ApplicationSettingsGroupItemViewModel(events,
                                                                                 new List<OptionViewModel>
                                                                                 {
                                                                                     OptionViewModel
                                                                                         .CreateOptionViewModel(
                                                                                             ApplicationSettingsModel.TelemetryEnabledOptionModel,
                                                                                             events, this),
                                                                                 },
                                                                                 "TelemetryEnabledToolTip", true));

            // The main navigation tab option and the workspace document tab option are grouped
            // together under the navigation tooltip key.
            OptionGroupsViewModels.Add(new ApplicationSettingsGroupItemViewModel(events,
                                                                                 new List<OptionViewModel>()
                                                                                 {
                                                                                     OptionViewModel
                                                                                         .CreateOptionViewModel(
                                                                                             ApplicationSettingsModel.ShowMainNavigationTabsOptionModel,
                                                                                             events, this),
                                                                                     OptionViewModel
                                                                                         .CreateOptionViewModel(
                                                                                             ApplicationSettingsModel.ShowWorkspaceDocumentTabsOptionModel,
                                                                                             events, this),
                                                                                 },
                                                                                 "ShowMainNavigationTabsToolTip", true));

            // The language choices start with the "CurrentCulture" entry and then list every
            // supported language in the order the utility returns them.
            var languageList = new List<string>();
            languageList.Add("CurrentCulture");
            languageList.AddRange(Common.Utilities.ApplicationProperties.SupportedLanguages);

            // Stored in the field so that later language messages can update it. It is then
            // wrapped in its own group.
            _languageOptionViewModel = LocalizedStringListOptionViewModel.CreateOptionViewModel(_settingsModel.LanguageOptionModel, languageList, events, this);
            OptionGroupsViewModels.Add(new ApplicationSettingsGroupItemViewModel(events, new List<OptionViewModel>() { _languageOptionViewModel },
                                                                                 "ChooseLanguageToolTip", true));

            // Only the folder path option also receives the window manager. The group's final
            // argument is IsProcessElevated rather than true, unlike every other group.
            OptionGroupsViewModels.Add(new ApplicationSettingsGroupItemViewModel(events,
                                                                                 new List<OptionViewModel>
                                                                                 {
                                                                                     OptionViewModel.CreateOptionViewModel(SharedSettingsModel.SharedSettingsEnabledOptionModel, events, this),
                                                                                     OptionViewModel.CreateOptionViewModel(
                                                                                             SharedSettingsModel.SharedFolderPathOptionModel, events,
                                                                                             this, windowManager)
                                                                                 },
                                                                                 "SharedSettingsToolTip", Common.Utilities.UACUtilities.IsProcessElevated));

            // The custom update URL switch and the URL itself share a group, which matches how
            // customUpdateChanged in ApplySettings treats them as a pair.
            OptionGroupsViewModels.Add(new ApplicationSettingsGroupItemViewModel(events, new List<OptionViewModel>()
                {
                    OptionViewModel.CreateOptionViewModel(ApplicationSettingsModel.CustomUpdatesUrlEnabledOptionModel, events, this),
                    OptionViewModel.CreateOptionViewModel(ApplicationSettingsModel.CustomUpdatesURLOptionModel, events, this)
                },
                "CustomUpdatesToolTip", true));

            // Copies each group's options into the inherited OptionViewModels list in group order.
            // The IsEnabled notifications in ApplySettings iterate that list.
            foreach (var optionGroupViewModels in OptionGroupsViewModels)
            {
                OptionViewModels.AddRange(optionGroupViewModels.OptionsViewModels);
            }

            // Applies the theme once, when this view model is constructed.
            Common.Utilities.ApplicationProperties.UpdateTheme();
        }
    }
}
