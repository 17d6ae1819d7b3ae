using System.Collections.Generic;

using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Options;
using SpinFire.LinearAlgebra;

namespace SpinFire.UI.Graphics.Models.Options.Import
{
    /// <summary>
    /// A view-model for the group of import/export options available when importing aggregates.
    /// </summary>
    /// <remarks>
    /// Technically, this can be any group of <see cref="OptionModel"/> objects, but is defined for aggregate import as
    /// any time multiple imports are brought in simultaneously, the type of them all is pulled from a common ancestry.
    /// </remarks>
    public class AggregateOptionModel
    {
        /// <summary>
        /// Either the option passed in or an AggregateBoolOptionModel wrapping it, depending on the
        /// constructor.
        /// </summary>
        private readonly OptionModel m_optionModel;
        private readonly List<SpinFire.Graphics.Interfaces.IImportExportModel> m_importExportModels;

        /// <summary>
        /// The <see cref="OptionModel"/> that consists of all the options version of a specific type for this model.
        /// </summary>
        public OptionModel OptionModel { get => m_optionModel; }
        public List<SpinFire.Graphics.Interfaces.IImportExportModel> ImportExportModels { get => m_importExportModels; }

        #region Constructors
        /// <summary>
        /// Wraps a top-level bool option so that one value can stand for several imports at once.
        /// PMIAdvancedOptionModel options and any option that has a ParentOption are kept as they
        /// are.
        /// </summary>
        public AggregateOptionModel(OptionModel nextOption, List<SpinFire.Graphics.Interfaces.IImportExportModel> importExportModel)
        {
            if (nextOption is BoolOptionModel nextBoolOption)
            {
                // Only a bool option with no parent that is not a PMIAdvancedOptionModel gets
                // wrapped. All other options, bool or not, are used directly.
                m_optionModel = nextOption is PMIAdvancedOptionModel || nextOption.ParentOption != null ?
                    nextOption :
                    new AggregateBoolOptionModel(nextBoolOption);
            }
            else
            {
                m_optionModel = nextOption;
            }

            // The list is stored by reference, so later changes the caller makes to it are seen
            // through ImportExportModels.
            m_importExportModels = importExportModel;
        }
        #endregion
    }
}
