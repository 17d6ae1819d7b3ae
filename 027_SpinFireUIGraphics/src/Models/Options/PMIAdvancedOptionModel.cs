/*
 * Pairs a boolean toggle with a list of dependent advanced options. The constructor builds a
 * BoolOptionModel from its own parameters and hands it to the aggregate base, then keeps the
 * advanced models.
 */
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Options;
using SpinFire.UI.Graphics.Interfaces;
using System.Collections.Generic;

namespace SpinFire.UI.Graphics.Models.Options
{
    public class PMIAdvancedOptionModel : AggregateBoolOptionModel, IAdvancedOptionModel
    {
        private readonly List<OptionModel> _advancedOptionModels;

        public List<OptionModel> AdvancedOptionModels
        {
            get { return _advancedOptionModels; }
        }

        public PMIAdvancedOptionModel(
            IImportExportModel importExportModel,
            OptionModel[] advancedOptionModels,
            string optionName,
            bool isStored = true,
            object defaultNotStoredOptionValue = null,
            int groupNumber = 0,
            int orderNumberInsideGroup = 0,
            string groupName = null) :
            base(new BoolOptionModel(
                importExportModel,
                optionName,
                isStored,
                defaultNotStoredOptionValue,
                groupNumber,
                orderNumberInsideGroup,
                groupName))
        {
            // Copying into a new list means later changes to the caller's array do not reach this
            // model; a null array throws ArgumentNullException.
            _advancedOptionModels = new List<OptionModel>(advancedOptionModels);
        }
    }
}
