using System;
using System.Configuration;
using System.IO;
using System.Windows;
using SpinFire.Common.Interfaces;
using SpinFire.Common.Managers;
using SpinFire.Common.Properties;
using SpinFire.Common.Utilities;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Options;
using SpinFire.UI.Options.ViewModels;
using Settings = SpinFire.Common.Properties.Settings;
using UpdateFrequency = SpinFire.UI.Options.ViewModels.ApplicationSettingsViewModel.UpdateFrequency;

namespace SpinFire.UI.Options.Models
{

    /// <summary>
    /// Option models for the application preferences tab, bound to ApplicationSettings.Default.
    /// Each model is created with the settings property name it reads and writes through the shared
    /// ImportExportModel.
    /// </summary>
    public class ApplicationSettingsModel : TabSettingsModel
    {
        private readonly EnumOptionModel<UpdateFrequency> frequencyOfUpdatesOptionModel;
        private readonly EnumOptionModel<ApplicationProperties.OperationOnFileDrop> operationOnFileDropOptionModel;
        private readonly EnumOptionModel<int> historyCountOptionModel;
        private readonly IntegerOptionModel limitUndoRedoOptionModel;
        private readonly BoolOptionModel limitUndoRedoIsEnabledOptionModel;
        private readonly IntegerOptionModel notificationDurationOptionModel;
        private readonly IntegerOptionModel notificationTimeLimitOptionModel;
        private readonly BoolOptionModel notificationIsEnabledOptionModel;

        private readonly BoolOptionModel cameraTransactionsUndoRedoEnabledOptionModel;

        private readonly BoolOptionModel classicSelectionModeEnabledOptionModel;
        private readonly BoolOptionModel lockACT3DFilesEnabledOptionModel;
        private readonly BoolOptionModel openFilesInNewSfInstanceEnabledOptionModel;

        private readonly BoolOptionModel showUpdateToCentroLatestVersionPromptOptionModel;

        private readonly BoolOptionModel optimizeMemoryEnabledOptionModel;
        private readonly BoolOptionModel showMemoryWarningOptionModel;

        private readonly BoolOptionModel telemetryEnabledOptionModel;

        private readonly BoolOptionModel showPresetsPromptOptionModel;

        private readonly BoolOptionModel showExpiringLicenseDialogOptionModel;

        public SpinFire.UI.Graphics.Models.Options.StringOptionModel AccentOptionModel { get; }

        public BoolOptionModel CustomUpdatesUrlEnabledOptionModel { get; }

        public SpinFire.UI.Graphics.Models.Options.StringOptionModel CustomUpdatesURLOptionModel { get; }

        public EnumOptionModel<UpdateFrequency> FrequencyOfUpdatesOptionModel => frequencyOfUpdatesOptionModel;

        public EnumOptionModel<ApplicationProperties.OperationOnFileDrop> OperationOnFileDropOptionModel => operationOnFileDropOptionModel;

        public EnumOptionModel<int> HistoryCountOptionModel => historyCountOptionModel;
        public IntegerOptionModel LimitUndoRedoOptionModel => limitUndoRedoOptionModel;
        public BoolOptionModel LimitUndoRedoIsEnabledOptionModel => limitUndoRedoIsEnabledOptionModel;

        public IntegerOptionModel NotificationDurationOptionModel => notificationDurationOptionModel;
        public IntegerOptionModel NotificationTimeLimitOptionModel => notificationTimeLimitOptionModel;
        public BoolOptionModel NotificationIsEnabledOptionModel => notificationIsEnabledOptionModel;

        public BoolOptionModel CameraTransactionsUndoRedoEnabledOptionModel => cameraTransactionsUndoRedoEnabledOptionModel;

        public BoolOptionModel ClassicSelectionModeEnabledOptionModel => classicSelectionModeEnabledOptionModel;

        public BoolOptionModel ShowMainNavigationTabsOptionModel { get; }

        public BoolOptionModel ShowWorkspaceDocumentTabsOptionModel { get; }

        public BoolOptionModel LockACT3DFilesEnabledOptionModel => lockACT3DFilesEnabledOptionModel;

        public BoolOptionModel OpenFilesInNewSfInstanceEnabledOptionModel => openFilesInNewSfInstanceEnabledOptionModel;

        public BoolOptionModel ShowUpdateToCentroLatestVersionPromptOptionModel => showUpdateToCentroLatestVersionPromptOptionModel;

        public BoolOptionModel OptimizeMemoryEnabledOptionModel => optimizeMemoryEnabledOptionModel;

        public BoolOptionModel ShowMemoryWarningOptionModel => showMemoryWarningOptionModel;

        public BoolOptionModel TelemetryEnabledOptionModel => telemetryEnabledOptionModel;

        public BoolOptionModel ShowPresetsPromptOptionModel => showPresetsPromptOptionModel;

        public BoolOptionModel ShowExpiringLicenseDialogOptionModel => showExpiringLicenseDialogOptionModel;

        /// <summary>
        /// Adds an old setting value to the new version of the Common Settings User.config file.
        /// This is required because when we update the property settings file to a newer version, the new one gets
        /// copied over to the Appdata folder, and the settings defined in the old one don't get transferred.
        /// To migrate these settings, we would instead need to override the upgrade method in the settings file, but
        /// it's easier just to transfer these settings in a way that doesn't blow away any existing settings, which is
        /// why we have this custom function.
        /// </summary>
        /// <param name="settings">Settings object for Application Settings.</param>
        /// <param name="propertyName">Name of the settings property to migrate.</param>
        /// <param name="migratedPropertyValue">Value to migrate, for settings that are not dirty and not serialized on a per-user basis.</param>
        private static void AddOldSettingValueToNewUserConfigIfNotExists(ISettingsWrapper settings, string propertyName, object migratedPropertyValue)
        {
            // Any failure here, including the two thrown IOExceptions, is only reported to
            // telemetry, so construction of the settings tab continues even if the carry-over
            // cannot run.
            try
            {
                // The property must exist in the settings wrapper; a null wrapper or an unknown
                // name falls through to the IOException below.
                if (settings?[propertyName] != null)
                {
                    ApplicationSettingsBase applicationSettingsBase = settings.GetApplicationSettingsBase();
                    // We need to manually invoke the Common Settings Provider (aka Local User Settings Provider).
                    if (applicationSettingsBase.Providers["CommonSettingsProvider"] is CommonSettingsProvider commonSettingsProvider)
                    {
                        // If the new setting is empty, that means the Common Settings User.config file was not already
                        // listing the property we just added, which means we need to update the new section/config
                        // file with the old setting value.
                        if (string.IsNullOrEmpty(commonSettingsProvider.GetSettingsValue(propertyName)))
                        {
                            // When no new user configuration was created, the value is written
                            // straight through the provider and Reload pulls it back into the
                            // in-memory property values. Otherwise the current in-memory value is
                            // marked dirty so Save writes it out; migratedPropertyValue is not
                            // used on this path.
                            if (!ApplicationProperties.NewUserSettingsConfigurationCreated)
                            {
                                // migratedPropertyValue must not be null here, since ToString is
                                // called on it; a bool true is stored as "True".
                                commonSettingsProvider.SetSettingValue(propertyName, migratedPropertyValue.ToString());
                                applicationSettingsBase.Reload();
                            }
                            else
                            {
                                // Save only persists dirty properties, so without this flag the
                                // value would not be written to the new file.
                                applicationSettingsBase.PropertyValues[propertyName].IsDirty = true;
                                applicationSettingsBase.Save();
                            }
                        }
                    }
                    else
                    {
                        throw new IOException("Could not find settings provider 'CommonSettingsProvider'.");
                    }
                }
                else
                {
                    throw new IOException("Could not find application option '" + propertyName + "'.");
                }
            }
            catch (Exception ex)
            {
                // Exceptions are swallowed after tracking, so callers never learn whether the
                // value was carried over.
                TelemetryManager.TrackException(ex);
            }
        }

        /// <summary>
        /// React to model changes by making things happen.
        /// </summary>
        /// <param name="changedOptionModel">Option model that is changing.</param>
        public override void UpdateDependencies(SpinFire.Graphics.Models.Options.OptionModel changedOptionModel)
        {
            // The base call runs first so shared dependency handling happens before the enable
            // states below are changed.
            base.UpdateDependencies(changedOptionModel);

            // Reference comparison is used because only the exact model instance raised the
            // change; another model with an equal value must not match.
            if (ReferenceEquals(changedOptionModel, CustomUpdatesUrlEnabledOptionModel))
            {
                // The URL box follows the pending checkbox value (NewValue), not the saved one, so
                // it toggles before the dialog is applied.
                CustomUpdatesURLOptionModel.IsEnabled = CustomUpdatesUrlEnabledOptionModel.NewValue;
            }

            if (ReferenceEquals(changedOptionModel, LimitUndoRedoIsEnabledOptionModel))
            {
                LimitUndoRedoOptionModel.IsEnabled = LimitUndoRedoIsEnabledOptionModel.NewValue;
            }

            if (ReferenceEquals(changedOptionModel, NotificationIsEnabledOptionModel))
            {
                // Both notification fields share one checkbox and must be switched together.
                NotificationTimeLimitOptionModel.IsEnabled = NotificationIsEnabledOptionModel.NewValue;
                NotificationDurationOptionModel.IsEnabled = NotificationIsEnabledOptionModel.NewValue;
            }
        }

        /// <summary>
        /// Field creation order matters only where a dependency list or IsEnabled assignment reads
        /// a model, so each model must be built before the lines that reference it.
        /// </summary>
        public ApplicationSettingsModel() : base(ApplicationSettings.Default)
        {
            // An empty prefix means the property names below are used unchanged as settings keys.
            Prefix = string.Empty;

            ImportExportModel importExportModel = ImportExportModel;

            // Initialize all the option models.
            frequencyOfUpdatesOptionModel = new EnumOptionModel<UpdateFrequency>(importExportModel, "FrequencyOfUpdates", sortDictionaryByValue: false);

            // History count is offered as an enumerated integer choice; the arguments 0, 11 and 1
            // are passed as given to EnumOptionModel.
            historyCountOptionModel = new EnumOptionModel<int>(importExportModel, "HistoryCount", 0, 11, 1, true);

            limitUndoRedoIsEnabledOptionModel = new BoolOptionModel(importExportModel, "LimitUndoRedoEnabled");
            // Undo/redo limit is an integer option with the arguments 1, 200 and 10 passed to
            // IntegerOptionModel; its enabled state is tied to LimitUndoRedoEnabled.
            limitUndoRedoOptionModel = new IntegerOptionModel(importExportModel, "LimitUndoRedo", true, "G", 1, 200, 10, true, true, true, TextAlignment.Right, true, null, 0, 0, null, false);
            // Add dependency so we disable the limit count option when the checkbox is disabled.
            LimitUndoRedoIsEnabledOptionModel.Dependencies = new System.Collections.Generic.List<OptionModel>() { LimitUndoRedoOptionModel };
            // Enable the limit count option control depending on the checkbox setting.
            LimitUndoRedoOptionModel.IsEnabled = LimitUndoRedoIsEnabledOptionModel.NewValue;

            notificationIsEnabledOptionModel = new BoolOptionModel(importExportModel, "NotificationEnabled");
            // Time limit passes 60 and duration passes 5 in the same argument position, otherwise
            // sharing the settings of the undo limit option.
            notificationTimeLimitOptionModel = new IntegerOptionModel(importExportModel, "NotificationTimeLimit", true, "G", 1, 200, 10, true, true, true, TextAlignment.Right, true, 60, 0, 0, null, true);
            notificationDurationOptionModel = new IntegerOptionModel(importExportModel, "NotificationDuration", true, "G", 1, 200, 10, true, true, true, TextAlignment.Right, true, 5, 0, 0, null, true);
            // Add dependency so we disable the duration values when the checkbox is disabled.
            NotificationIsEnabledOptionModel.Dependencies = new System.Collections.Generic.List<OptionModel>() { NotificationTimeLimitOptionModel, NotificationDurationOptionModel };
            // Enable the duration option controls depending on the checkbox setting.
            NotificationTimeLimitOptionModel.IsEnabled = NotificationIsEnabledOptionModel.NewValue;
            // Initial enable states are set here because UpdateDependencies only runs on later
            // changes, not on construction.
            NotificationDurationOptionModel.IsEnabled = NotificationIsEnabledOptionModel.NewValue;

            cameraTransactionsUndoRedoEnabledOptionModel = new BoolOptionModel(importExportModel, "CameraTransactionsUndoRedoEnabled");

            // This code is inserted to transfer Classic Selection Mode property from Common Section for TabSettings.
            // Issue: According to FT-03516 and FT-03125, the system does not transfer custom settings between these user configs.
            // Reason for not bumping the version: Transferring is sometimes a delayed event and it varies from machine to machine.
            AddOldSettingValueToNewUserConfigIfNotExists(Settings, "ClassicSelectionModeEnabled", true);
            // The carry-over call must run before this model is built so the model reads the
            // migrated value rather than an empty one.
            classicSelectionModeEnabledOptionModel = new BoolOptionModel(importExportModel, "ClassicSelectionModeEnabled");

            lockACT3DFilesEnabledOptionModel = new BoolOptionModel(importExportModel, "LockACT3DFilesEnabled");

            openFilesInNewSfInstanceEnabledOptionModel = new BoolOptionModel(importExportModel, "OpenFilesInNewSfInstanceEnabled");

            operationOnFileDropOptionModel = new EnumOptionModel<ApplicationProperties.OperationOnFileDrop>(importExportModel, "OperationOnFileDrop", sortDictionaryByValue: false);

            showUpdateToCentroLatestVersionPromptOptionModel = new BoolOptionModel(importExportModel, "ShowUpdateToCentroLatestVersionPrompt");

            optimizeMemoryEnabledOptionModel = new BoolOptionModel(importExportModel, "OptimizeMemoryEnabled");

            showMemoryWarningOptionModel = new BoolOptionModel(importExportModel, "ShowMemoryWarning");

            showPresetsPromptOptionModel = new BoolOptionModel(importExportModel, "ShowPresetsPrompt");

            showExpiringLicenseDialogOptionModel = new BoolOptionModel(importExportModel, "ShowExpiringLicenseDialog");

            telemetryEnabledOptionModel = new BoolOptionModel(importExportModel, "TelemetryEnabled");

            // Define UI controls for this tab.
            AccentOptionModel = new SpinFire.UI.Graphics.Models.Options.StringOptionModel(
                importExportModel,
                "Accent");

            // These two tab visibility models have no dependencies and are exposed directly as
            // auto-properties.
            ShowMainNavigationTabsOptionModel = new BoolOptionModel(importExportModel, "ShowMainNavigationTabs");
            ShowWorkspaceDocumentTabsOptionModel = new BoolOptionModel(importExportModel, "ShowWorkspaceDocumentTabs");

            CustomUpdatesUrlEnabledOptionModel = new BoolOptionModel(importExportModel, "CustomUpdatesURLEnabled");
            CustomUpdatesURLOptionModel = new SpinFire.UI.Graphics.Models.Options.StringOptionModel(importExportModel, "CustomUpdatesURL");

            CustomUpdatesUrlEnabledOptionModel.Dependencies =
                new System.Collections.Generic.List<OptionModel> { CustomUpdatesURLOptionModel };

            // Matches the CustomUpdatesURLEnabled branch in UpdateDependencies for the initial
            // state.
            CustomUpdatesURLOptionModel.IsEnabled = CustomUpdatesUrlEnabledOptionModel.NewValue;
        }
    }
}
