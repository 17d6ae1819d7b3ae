/*
 * Holds the VRML import options, default units and wireframes, on top of the exchange import
 * options. InitializeOptions creates both option models once and calls the base afterward.
 * GetOptions adds them to the base list, sorts it and keeps it in OptionModels, returning that
 * same list on later calls. The properties read through the option models, so InitializeOptions
 * must run first.
 */
using SpinFire.Common.Interfaces;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Import;
using SpinFire.Graphics.Models.Options;
using System.Collections.Generic;
using SpinFire.IO.Options;
using SpinFire.UI.Graphics.Models.Import;
using VRMLImportModel = SpinFire.UI.Graphics.Models.Import.VRMLImportModel;

namespace SpinFire.UI.Graphics.Models.Options.Import
{
    public class VRMLOptionsModel : ExchangeImportOptionsModel
    {
        private BoolOptionModel _importWireframesOptionModel;
        private DefaultUnitsOptionModel _defaultUnitsOptionModel;

        public DefaultUnits DefaultUnits
        {
            get { return this._defaultUnitsOptionModel.Value; }
            set { this._defaultUnitsOptionModel.Value = value; }
        }

        public bool ImportWireframes
        {
            get { return this._importWireframesOptionModel.Value; }
            set { this._importWireframesOptionModel.Value = value; }
        }

        public override List<OptionModel> GetOptions()
        {
            // Skipped once OptionModels holds a list, so option models created later are not
            // added.
            if (this.OptionModels == null)
            {
                List<OptionModel> options = base.GetOptions();
                options.Add(this._defaultUnitsOptionModel);
                options.Add(this._importWireframesOptionModel);
                this.OptionModels = ImportExportOptionsModel.SortOptions(options);
            }

            return this.OptionModels;
        }

        public override void InitializeOptions()
        {
            if (!AreOptionsInitialized)
            {
                // Throws InvalidCastException unless ImportExportModel is an ExchangeImportModel.
                this._defaultUnitsOptionModel = new DefaultUnitsOptionModel(
                    (ExchangeImportModel)this.ImportExportModel,
                    DefaultUnitsOptionName,
                    GeneralGroupName,
                    MiscGroupName);

                this._importWireframesOptionModel = new BoolOptionModel(
                    this.ImportExportModel,
                    "Wireframes",
                    true, null, 0, 0,
                    ExchangeImportOptionsModel.FilterGroupName,
                    null);
                base.InitializeOptions();
            }
        }

        /// <summary>
        /// Passes the Vrml name and settings; the option models are created only in
        /// InitializeOptions.
        /// </summary>
        public VRMLOptionsModel(VRMLImportModel vrmlImportModel, ISettingsWrapper settings) : base(vrmlImportModel,
            "Vrml", settings)
        {   
        }
    }
}
