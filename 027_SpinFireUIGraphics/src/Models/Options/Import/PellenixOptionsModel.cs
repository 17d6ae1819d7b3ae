/*
 * Filters the inherited Exchange import options and adds a FrontFacingPMI switch.
 * InitializeOptions creates the switch before base initialization. On its first call GetOptions
 * filters, appends, sorts and caches the list in OptionModels, and returns that cached list on
 * later calls. FrontFacingPMI reads and writes that option's Value.
 */
using System.Collections.Generic;
using System.Linq;
using SpinFire.Common.Interfaces;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Options;
using SpinFire.UI.Graphics.Models.Import;

namespace SpinFire.UI.Graphics.Models.Options.Import
{
    /// <summary>
    /// Pellenix import options: the Exchange import options without the Solids and Surfaces
    /// choices, plus a front-facing PMI switch.
    /// </summary>
    public class PellenixOptionsModel : ExchangeImportOptionsModel
    {
        private BoolOptionModel _frontFacingPMI;

        public bool FrontFacingPMI
        {
            get => _frontFacingPMI.Value;
            set => _frontFacingPMI.Value = value;
        }

        public override List<OptionModel> GetOptions()
        {
            if (OptionModels == null)
            {
                // Matched against OptionName with the default case-sensitive string comparison, so
                // only options named exactly Solids or Surfaces are dropped.
                var importTypeOptionsToOmit = new List<string>
                {
                    "Solids",
                    "Surfaces"
                };

                var options = 
                    base.GetOptions().Where(option => !importTypeOptionsToOmit.Contains(option.OptionName)).ToList();
                options.Add(_frontFacingPMI);
                
                OptionModels = ImportExportOptionsModel.SortOptions(options);
            }

            return OptionModels;
        }

        public override void InitializeOptions()
        {
            if (!AreOptionsInitialized)
            {
                // Defaults to true and is placed in the PMI group.
                _frontFacingPMI = new BoolOptionModel(ImportExportModel,
                    "FrontFacingPMI", true, groupName: PMIGroupName);

                base.InitializeOptions();
            }
        }

        public PellenixOptionsModel(PellenixImportModel pellenixImportModel, ISettingsWrapper settings)
            : base(pellenixImportModel, "Pellenix", settings)
        {
        }
    }
}
