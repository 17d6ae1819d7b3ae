/*
 * Builds the per-user options tab on the common Settings store: a language option and a theme
 * option, both marked so they cannot be unlocked, with the theme option linked to the accent
 * option owned by ApplicationSettingsModel. The constructor reads that model's AccentOptionModel,
 * so an ApplicationSettingsModel must already be built and passed in; it also makes the given
 * accent list view model visible.
 */
using SpinFire.Common.Properties;
using SpinFire.Common.Utilities;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Options;
using SpinFire.UI.Options.ViewModels;
using System.Collections.Generic;

namespace SpinFire.UI.Options.Models
{
    /// <summary>
    /// A model representing settings specific to current user.
    /// </summary>
    public class SettingsModel : TabSettingsModel
    {
        private readonly AccentListOptionViewModel accentOptionViewModel;

        public SpinFire.UI.Graphics.Models.Options.StringOptionModel LanguageOptionModel { get; }
        public EnumOptionModel<ApplicationProperties.Theme> ThemeOptionModel { get; }

        /// <summary>
        /// React to model changes by making things happen.
        /// </summary>
        /// <param name="changedOptionModel">Option model that is changing.</param>
        public override void UpdateDependencies(OptionModel changedOptionModel)
        {
            base.UpdateDependencies(changedOptionModel);
        }

        public SettingsModel(
            ApplicationSettingsModel applicationSettingsModel,
            AccentListOptionViewModel accentListOptionViewModel)
            : base(SpinFire.Common.Properties.Settings.Default)
        {
            Prefix = string.Empty;

            accentOptionViewModel = accentListOptionViewModel;

            LanguageOptionModel = new SpinFire.UI.Graphics.Models.Options.StringOptionModel(ImportExportModel,
                "LanguageKey")
            { CanBeUnlocked = false };

            ThemeOptionModel = new EnumOptionModel<ApplicationProperties.Theme>(ImportExportModel, "Theme", sortDictionaryByValue: false)
            { CanBeUnlocked = false };

            // Lists the accent option, which belongs to the other settings model, as a dependency
            // of the theme option.
            ThemeOptionModel.Dependencies = new List<OptionModel> { applicationSettingsModel.AccentOptionModel };

            // Shows the accent list each time this tab model is constructed.
            accentListOptionViewModel.IsVisible = true;
        }
    }
}
