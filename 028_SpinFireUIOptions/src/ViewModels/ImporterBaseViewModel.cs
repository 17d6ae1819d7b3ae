/*
 * Presents an ImportModel's descriptive fields and settings to an options screen, handing option
 * lists, default comparisons and resets to that model. Resetting application import settings takes
 * two calls in order: OpenConfigurations builds the configuration map for the
 * CommonSettingsProvider instances, then ResetApplicationImportSettings resets each provider of
 * Settings that is a CommonSettingsProvider or IApplicationSettingsProvider, reloading afterwards
 * when saving. The window manager is only held for derived classes.
 */
using Caliburn.Micro;
using System.Collections.Generic;
using SpinFire.Graphics.Models.Import;
using SpinFire.Graphics.Models.Options;
using SpinFire.Common.Utilities;
using System.Configuration;

namespace SpinFire.UI.Options.ViewModels
{
    public class ImporterBaseViewModel : ValidatingScreen<ImporterBaseViewModel>
    {
        readonly IWindowManager _windowManager;

        internal ImportModel ImporterModel { get; set; }

        protected IWindowManager WindowManager => _windowManager;

        public string ImporterDisplayName => ImporterModel.DisplayName;

        public string Description => ImporterModel.Description;

        public string Extensions => ImporterModel.Extensions;

        public string Version => ImporterModel.Version;

        /// <summary>
        /// Recomputed on every read, so a change notification for this property yields the model's
        /// current comparison.
        /// </summary>
        public bool SettingsDifferFromDefaults => ImporterModel.CheckSettingsDifferFromDefaults();

        public ApplicationSettingsBase Settings => ImporterModel.Settings.GetApplicationSettingsBase();

        public string SettingsDisplayName => ImporterModel.SettingsDisplayName;

        public List<SettingsExtensions.CompareSettingsPropertyInfo> GetSettingsCompareWithDefaultsList()
        {
            return ImporterModel.GetSettingsCompareWithDefaultsList();
        }

        public List<OptionModel> GetOptions()
        {
            return ImporterModel.GetOptions();
        }

        public void ResetSettings()
        {
            ImporterModel.ResetSettings();
        }

        /// <summary>
        /// configurationsBySettingsProvider must hold an entry for every CommonSettingsProvider in
        /// Settings.Providers, as from OpenConfigurations, or the lookup throws.
        /// </summary>
        public void ResetApplicationImportSettings(
            System.Collections.Generic.Dictionary<IApplicationSettingsProvider, Dictionary<System.Configuration.Configuration, string>> configurationsBySettingsProvider, bool saveConfiguration = true)
        {
            // With no properties, no provider is reset, yet a reload still happens when
            // saveConfiguration is true.
            if (Settings.Properties != null)
            {
                // reset
                foreach (SettingsProvider provider in Settings.Providers)
                {
                    // Tested before the IApplicationSettingsProvider case so a
                    // CommonSettingsProvider, which the dictionary key type shows also implements
                    // that interface, resets through its opened configurations instead of a plain
                    // Reset.
                    if (provider is CommonSettingsProvider commonSettingsProvider)
                    {
                        CommonSettingsProvider.ResetConfigurations(configurationsBySettingsProvider[commonSettingsProvider], Settings.Context, saveConfiguration);
                    }
                    else if (provider is IApplicationSettingsProvider applicationSettingsProvider)
                    {
                        applicationSettingsProvider.Reset(Settings.Context);
                    }
                }
            }

            // When nothing is saved, reloading would discard the reset, so the caller saves and
            // reloads later.
            if (saveConfiguration)
            {
                //reload settings
                ReloadSettings();
            }
        }

        /// <summary>
        /// Only CommonSettingsProvider instances get configurations; other providers reset without
        /// them.
        /// </summary>
        public Dictionary<IApplicationSettingsProvider, Dictionary<System.Configuration.Configuration, string>> OpenConfigurations()
        {
            var openConfigurationsBySettingsProvider = new Dictionary<IApplicationSettingsProvider, Dictionary<System.Configuration.Configuration, string>>();
            foreach (var provider in Settings.Providers)
            {
                if (provider is CommonSettingsProvider commonSettingsProvider)
                {
                    // The map is empty when no provider is a CommonSettingsProvider, which matches
                    // the reset loop never looking one up.
                    openConfigurationsBySettingsProvider.Add(commonSettingsProvider, commonSettingsProvider.OpenConfigurations());
                }
            }

            return openConfigurationsBySettingsProvider;
        }

        public void ReloadSettings()
        {
            // Reload rereads values from the providers, discarding any unsaved in-memory values.
            Settings.Reload();
        }

        public ImporterBaseViewModel(IWindowManager windowManager, ImportModel importModel)
        {
            _windowManager = windowManager;
            // Every property and method dereferences ImporterModel, so a null model here fails on
            // first use.
            ImporterModel = importModel;
        }
    }
}
