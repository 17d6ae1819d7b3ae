/*
 * Builds the options tab for settings shared between users, bound to SharedSettings.Default rather
 * than the per-user store. It holds an on/off switch and a shared folder path option, and keeps
 * the path editable only while the switch is on. The constructor sets the path's starting state
 * from the switch's NewValue, and UpdateDependencies repeats that whenever the switch changes.
 */
using System.Collections.Generic;
using SpinFire.Common.Properties;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Options;
using SpinFire.UI.Graphics.Models.Options;

namespace SpinFire.UI.Options.Models
{
    /// <summary>
    /// A model representing all the settings shared between users.
    /// </summary>
    public class SharedSettingsModel : TabSettingsModel
    {
        public BoolOptionModel SharedSettingsEnabledOptionModel { get; }
        public SharedFolderPathOptionModel SharedFolderPathOptionModel { get; }

        /// <summary>
        /// React to model changes by making things happen.
        /// </summary>
        /// <param name="changedOptionModel">Option model that is changing.</param>
        public override void UpdateDependencies(OptionModel changedOptionModel)
        {
            base.UpdateDependencies(changedOptionModel);

            // ReferenceEquals matches the exact switch instance, so changes to any other option
            // leave the path untouched.
            if (ReferenceEquals(changedOptionModel, SharedSettingsEnabledOptionModel))
            {
                SharedFolderPathOptionModel.IsEnabled = SharedSettingsEnabledOptionModel.NewValue;
            }
        }

        public SharedSettingsModel() : base(SharedSettings.Default)
        {
            Prefix = string.Empty;
            // Sets this tab so its options cannot be unlocked.
            CanOptionsBeUnlocked = false;
            ImportExportModel importExportModel = ImportExportModel;

            // Initialize all the option models.
            SharedSettingsEnabledOptionModel = new BoolOptionModel(importExportModel, "SharedSettingsEnabled");
            SharedFolderPathOptionModel = new SharedFolderPathOptionModel(
                importExportModel,
                "SharedSettingsDirectoryPath",
                false);

            SharedSettingsEnabledOptionModel.Dependencies = new List<OptionModel>() { SharedFolderPathOptionModel };
            // Sets the starting enabled state here; UpdateDependencies keeps it in step
            // afterwards.
            SharedFolderPathOptionModel.IsEnabled = SharedSettingsEnabledOptionModel.NewValue;
        }
    }
}
