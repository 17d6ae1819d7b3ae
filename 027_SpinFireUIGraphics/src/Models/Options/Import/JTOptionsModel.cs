/*
 * Adds JT-specific import settings (attributes, wireframes, missing-part checking and a
 * construction-and-references choice) to the B-rep and PMI options of its base class.
 * InitializeOptions creates the four option objects once, guarded by AreOptionsInitialized, before
 * running the base setup. GetOptions appends them to the base list, sorts the result and caches it
 * in OptionModels. The typed properties only forward to each option's Value, so InitializeOptions
 * has to run before they are read.
 */
using System.Collections.Generic;
using SpinFire.Common.Interfaces;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Import;
using SpinFire.Graphics.Models.Options;
using SpinFire.UI.Graphics.Models.Import;
using SpinFire.IO.Options.Import;
using JTImportModel = SpinFire.UI.Graphics.Models.Import.JTImportModel;

namespace SpinFire.UI.Graphics.Models.Options.Import
{
    public class JTOptionsModel : ExchangeImportWithBRepAndPMIOptionsModel
    {
        #region Public Properties

        /// <summary>
        /// Enum-valued setting backed by a ConstructionAndReferencesOptionModel instead of a
        /// BoolOptionModel.
        /// </summary>
        public ConstructionAndReferences ImportConstructionAndReferences
        {
            get { return ImportConstructionAndReferencesOption.Value; }
            set { ImportConstructionAndReferencesOption.Value = value; }
        }
        public bool ImportAttributes
        {
            get { return ImportAttributesOption.Value; }
            set { ImportAttributesOption.Value = value; }
        }

        public bool ImportWireframes
        {
            get { return ImportWireframesOption.Value; }
            set { ImportWireframesOption.Value = value; }
        }

        public bool CheckForMissingParts
        {
            get { return CheckForMissingPartsOption.Value; }
            set { CheckForMissingPartsOption.Value = value; }
        }

        #endregion

        #region Private Options

        private BoolOptionModel ImportAttributesOption;
        private BoolOptionModel CheckForMissingPartsOption;
        private BoolOptionModel ImportWireframesOption;
        private ConstructionAndReferencesOptionModel ImportConstructionAndReferencesOption;
        #endregion

        #region Public Methods

        /// <summary>
        /// Lazily built and cached; the four Add calls only extend the base list, and SortOptions
        /// decides the order that is returned.
        /// </summary>
        public override List<OptionModel> GetOptions()
        {
            if (OptionModels == null)
            {
                //gets the options from the base class then adds on top of them
                var options = base.GetOptions();
                options.Add(CheckForMissingPartsOption);
                options.Add(ImportAttributesOption);
                options.Add(ImportWireframesOption);
                options.Add(ImportConstructionAndReferencesOption);
                OptionModels = ImportExportOptionsModel.SortOptions(options);
            }
            return OptionModels;
        }

        public override void InitializeOptions()
        {
            if (!AreOptionsInitialized)
            {
                ImportAttributesOption = new BoolOptionModel(ImportExportModel, "Attributes", true, groupName: FilterGroupName);
                CheckForMissingPartsOption = new BoolOptionModel(ImportExportModel, CheckForMissingPartsOptionName, true, groupName: AssembliesGroupName);
                ImportWireframesOption = new BoolOptionModel(ImportExportModel, "Wireframes", true, groupName: FilterGroupName);
                // This option's constructor takes an ExchangeImportModel, so ImportExportModel is
                // cast; the cast throws InvalidCastException if the model held by the base is not
                // an ExchangeImportModel.
                ImportConstructionAndReferencesOption = new ConstructionAndReferencesOptionModel((ExchangeImportModel)ImportExportModel, FilterGroupName);
                base.InitializeOptions();
            }
        }

        #endregion

        /// <summary>
        /// Registers the model under the format name "JT"; the alias near the top pins
        /// JTImportModel to the SpinFire.UI.Graphics.Models.Import type.
        /// </summary>
        public JTOptionsModel(JTImportModel jtImportModel, ISettingsWrapper settings)
            : base(jtImportModel, "JT", settings)
        {
        }
    }
}
