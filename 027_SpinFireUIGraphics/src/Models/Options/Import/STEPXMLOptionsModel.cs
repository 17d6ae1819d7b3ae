/*
 * Holds the STEPXML import options: attributes, construction and references, hidden objects and
 * wireframes, added to the B-rep and PMI options of the base class. InitializeOptions creates the
 * four option models once, all in the filter group, and then calls the base. On its first call,
 * GetOptions builds, sorts and caches the combined list in OptionModels, and it returns the cached
 * list afterward. The properties read through the option models, so both they and GetOptions
 * depend on InitializeOptions having run first.
 */
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Import;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Import;
using SpinFire.UI.Graphics.Models.Import;
using SpinFire.Common.Interfaces;
using System.Collections.Generic;
using STEPXMLImportModel = SpinFire.UI.Graphics.Models.Import.STEPXMLImportModel;

namespace SpinFire.UI.Graphics.Models.Options.Import
{
    public class STEPXMLOptionsModel : ExchangeImportWithBRepAndPMIOptionsModel
    {
        private BoolOptionModel _importAttributesOptionModel;
        private ConstructionAndReferencesOptionModel _importConstructionAndReferencesOptionModel;
        private BoolOptionModel _importHiddenOptionModel;
        private BoolOptionModel _importWireframesOptionModel;

        public bool ImportAttributes
        {
            get { return this._importAttributesOptionModel.Value; }
            set { this._importAttributesOptionModel.Value = value; }
        }

        public ConstructionAndReferences ImportConstructionAndReferences
        {
            get { return this._importConstructionAndReferencesOptionModel.Value; }
            set { this._importConstructionAndReferencesOptionModel.Value = value; }
        }

        public bool ImportHiddenObjects
        {
            get { return this._importHiddenOptionModel.Value; }
            set { this._importHiddenOptionModel.Value = value; }
        }

        public bool ImportWireframes
        {
            get { return this._importWireframesOptionModel.Value; }
            set { this._importWireframesOptionModel.Value = value; }
        }

        public override List<OptionModel> GetOptions()
        {
            // Built only while OptionModels is null. Later calls return the same sorted list, so
            // option models created afterward are not included.
            if (this.OptionModels == null)
            {
                List<OptionModel> options = base.GetOptions();
                options.Add(this._importAttributesOptionModel);
                options.Add(this._importConstructionAndReferencesOptionModel);
                options.Add(this._importHiddenOptionModel);
                options.Add(this._importWireframesOptionModel);
                this.OptionModels = ImportExportOptionsModel.SortOptions(options);
            }

            return this.OptionModels;
        }

        public override void InitializeOptions()
        {
            // Once AreOptionsInitialized is true the whole block is skipped, so the fields keep
            // the models created on the first pass.
            if (!AreOptionsInitialized)
            {
                this._importAttributesOptionModel = new BoolOptionModel(
                    this.ImportExportModel,
                    "Attributes",
                    true, null, 0, 0,
                    ExchangeImportOptionsModel.FilterGroupName,
                    null);

                // Throws InvalidCastException unless ImportExportModel is an ExchangeImportModel.
                this._importConstructionAndReferencesOptionModel = new ConstructionAndReferencesOptionModel(
                    (ExchangeImportModel)this.ImportExportModel,
                    ExchangeImportOptionsModel.FilterGroupName,
                    null);

                this._importHiddenOptionModel = new BoolOptionModel(
                    this.ImportExportModel,
                    "HiddenObjects",
                    true, null, 0, 0,
                    ExchangeImportOptionsModel.FilterGroupName,
                    null);

                this._importWireframesOptionModel = new BoolOptionModel(
                    this.ImportExportModel,
                    "Wireframes",
                    true, null, 0, 0,
                    ExchangeImportOptionsModel.FilterGroupName,
                    null);
                // Called last, so this class's fields already exist when the base class runs its
                // own initialization.
                base.InitializeOptions();
            }
        }

        /// <summary>
        /// Only forwards the model, the STEPXML name and the settings; no option model exists until
        /// InitializeOptions runs.
        /// </summary>
        public STEPXMLOptionsModel(STEPXMLImportModel stepXMLImportModel, ISettingsWrapper settings) : base(
            stepXMLImportModel, "STEPXML", settings)
        {
        }
    }
}
