using System.Linq;
using SpinFire.Common.Interfaces;
using System.Collections.Generic;
using SpinFire.Graphics.Models.Options;
using SpinFire.UI.Graphics.Models.Import;

namespace SpinFire.UI.Graphics.Models.Options.Import
{
    /// <summary>
    /// A view-model for aggregate import related options.
    /// </summary>
    public class AggregateOptionsModel : ImportOptionsModel
    {
        #region Constructors
        /// <summary>
        /// Constructs a new aggregate options model.
        /// </summary>
        /// <param name="aggregateImportModel">Aggregate import model containing this model.</param>
        /// <param name="settings">Settings file holding settings values for this model.</param>
        /// <param name="settingsWrappers">Additional settings checked when comparing against defaults.</param>
        public AggregateOptionsModel(AggregateImportModel aggregateImportModel, ISettingsWrapper settings, SpinFire.Common.Interfaces.ISettingsWrapper[] settingsWrappers)
            : base(aggregateImportModel, "Aggregate", settings)
        { 
            m_settingsWrappers = settingsWrappers;
        }
        #endregion

        #region Public Methods
        /// <inheritdoc />
        public override bool CheckSettingsDifferFromDefaults(Dictionary<string, object> settingsByOptionName = null, List<OptionModel> optionModels = null)
        {
            // Any() is called without a null check, so the wrappers array passed to the
            // constructor must not be null. An empty array simply defers to the base check.
            if (m_settingsWrappers.Any(a => a.CheckSettingsDifferFromDefaults()))
            {
                // Short-circuits, so the base comparison is skipped once any wrapper differs.
                return true;
            }

            return base.CheckSettingsDifferFromDefaults(settingsByOptionName, optionModels);
        }
        #endregion

        #region Private Fields
        /// <summary>
        /// Set only in the constructor. Kept apart from the base settings so defaults can be
        /// checked across every wrapped format.
        /// </summary>
        private SpinFire.Common.Interfaces.ISettingsWrapper[] m_settingsWrappers = null;
        #endregion
    }
}
