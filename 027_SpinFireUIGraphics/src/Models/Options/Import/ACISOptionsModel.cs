/*
 * Adds two ACIS-specific options, random colors and construction-and-references import, to the
 * options inherited from ExchangeImportWithBRepOptionsModel. InitializeOptions creates both option
 * objects and then runs the base initialization. GetOptions then merges them into the base list,
 * sorts it and caches the result in OptionModels. The two typed properties read and write the
 * option objects' Value, so InitializeOptions must have run first.
 */
using System.Collections.Generic;
using SpinFire.Common.Interfaces;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Import;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Import;

namespace SpinFire.UI.Graphics.Models.Options.Import
{
    public class ACISOptionsModel : ExchangeImportWithBRepOptionsModel
    {
        private BoolOptionModel _randomColors;

        private ConstructionAndReferencesOptionModel _importConstructionAndReferences;

        public ConstructionAndReferences ImportConstructionAndReferences
        {
            get => _importConstructionAndReferences.Value;
            set => _importConstructionAndReferences.Value = value;
        }

        public bool RandomColors
        {
            get => _randomColors.Value;
            set => _randomColors.Value = value;
        }

        /// <summary>
        /// Builds the list on the first call only and returns the cached OptionModels afterwards,
        /// so both fields must already be created by InitializeOptions.
        /// </summary>
        public override List<OptionModel> GetOptions()
        {
            if (OptionModels == null)
            {
                var options = base.GetOptions();
                options.Add(_randomColors);
                options.Add(_importConstructionAndReferences);
                OptionModels = ImportExportOptionsModel.SortOptions(options);
            }

            return OptionModels;
        }

        public override void InitializeOptions()
        {
            if (!AreOptionsInitialized)
            {
                // Defaults to true, with General as its group and Misc as its preset group.
                _randomColors = new BoolOptionModel(ImportExportModel, RandomColorsOptionName, true,
                    groupName: GeneralGroupName, presetGroupName: MiscGroupName);

                // The cast throws InvalidCastException if ImportExportModel is not an
                // ExchangeImportModel.
                _importConstructionAndReferences = new ConstructionAndReferencesOptionModel(
                    (ExchangeImportModel)ImportExportModel, FilterGroupName);

                base.InitializeOptions();
            }
        }

        public ACISOptionsModel(ACISImportModel acisImportModel, ISettingsWrapper settings)
            : base(acisImportModel, "ACIS", settings)
        {
        }
    }
}
