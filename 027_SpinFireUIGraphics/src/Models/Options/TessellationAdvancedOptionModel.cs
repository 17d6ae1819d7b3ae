using SpinFire.Graphics.Models.Import;
using SpinFire.Graphics.Models.Options;
using SpinFire.UI.Graphics.Interfaces;
using System.Collections.Generic;

namespace SpinFire.UI.Graphics.Models.Options
{
    /// <summary>
    /// Stores tessellation configuration for both the main and advanced tessellation settings together, 
    /// including the tessellation type and quality
    /// </summary>
    public class TessellationAdvancedOptionModel : TessellationLevelOptionModel, IAdvancedOptionModel
    {
        /// <summary>
        /// Tessellation level option that also owns the settings that apply only in advanced mode.
        /// </summary>
        private readonly List<OptionModel> _advancedOptionModels;

        /// <summary>
        /// Gets the advanced option models, which are option models that are only used if the advanced 
        /// settings are enabled.
        /// </summary>
        public List<OptionModel> AdvancedOptionModels
        {
            get { return _advancedOptionModels; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TessellationAdvancedOptionModel"/> class.
        /// </summary>
        /// <param name="exchangeImportModel">The import model.</param>
        /// <param name="advancedOptionModels">The advanced option models.</param>
        /// <param name="groupNumber">The group number.</param>
        /// <param name="orderNumberInsideGroup">The order number inside group.</param>
        /// <param name="groupName">Name of the group.</param>
        public TessellationAdvancedOptionModel(
            ExchangeImportModel exchangeImportModel,
            OptionModel[] advancedOptionModels,
            int groupNumber = 0,
            int orderNumberInsideGroup = 0,
            string groupName = null,
            string presetGroupName = null) :
                base(exchangeImportModel, groupNumber, orderNumberInsideGroup, groupName, presetGroupName)
        {
            // Copies the array into a new list. A null array throws here.
            _advancedOptionModels = new List<OptionModel>(advancedOptionModels);
        }
    }
}
