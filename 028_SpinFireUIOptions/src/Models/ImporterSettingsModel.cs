using SpinFire.Common.Properties;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Options;

namespace SpinFire.UI.Options.Models
{
    /// <summary>
    /// Represents the Importer preset settings option model.
    /// </summary>
    public class ImporterSettingsModel : TabSettingsModel
    {
        /// <summary>
        /// Gets the importer preset option model.
        /// </summary>
        public ImporterPerformancePresetOptionModel ImporterPerformancePresetOptionModel { get; }

        /// <summary>
        /// Importer tab bound to the per-user Settings.Default, with the preset model built from
        /// the supplied performance mode.
        /// </summary>
        public ImporterSettingsModel(ImporterPerformancePresetOptionModel.PerformanceMode performanceMode) : base(SpinFire.Common.Properties.Settings.Default)
        {
            Prefix = string.Empty;
            // Options on this tab may be unlocked, unlike the shared settings tab.
            CanOptionsBeUnlocked = true;

            ImporterPerformancePresetOptionModel = new ImporterPerformancePresetOptionModel(ImportExportModel, performanceMode);
        }
    }
}
