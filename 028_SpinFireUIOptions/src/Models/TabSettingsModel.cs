using SpinFire.Common.Properties;
using SpinFire.Graphics.Models;

namespace SpinFire.UI.Options.Models
{
    /// <summary>
    /// Class representing settings which are exclusive to a one tab.
    /// </summary>
    public abstract class TabSettingsModel : OptionsModel
    {
        /// <summary>
        /// Gets the import/export model.
        /// </summary>
        protected internal ImportExportModel ImportExportModel { get; }

        /// <summary>
        /// Tab models add no suffix to their display name.
        /// </summary>
        public override string DisplayNamePostfix => string.Empty;

        /// <summary>
        /// All tabs share the "TabSettings" name and wrap the given settings object so the option
        /// models use ISettingsWrapper access.
        /// </summary>
        protected TabSettingsModel(System.Configuration.ApplicationSettingsBase applicationSettingsBase) : base(
            "TabSettings", new ApplicationSettingsWrapper(applicationSettingsBase)
        )
        {
            // The ImportExportModel receives this model both through its constructor and through
            // OptionsModel, and must exist before derived constructors create option models from
            // it.
            ImportExportModel = new ImportExportModel(this) { OptionsModel = this };
        }
    }
}
