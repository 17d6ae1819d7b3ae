/*
 * Holds the U3D import options, default units and wireframes, on top of the exchange import
 * options. InitializeOptions creates both option models once and then calls the base. GetOptions
 * adds them to the base list, sorts it and caches it in OptionModels, so later calls return the
 * same list. The properties read through the option models, so InitializeOptions must run first.
 */
using SpinFire.Common.Interfaces;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Import;
using SpinFire.Graphics.Models.Options;
using System.Collections.Generic;
using SpinFire.IO.Options;
using SpinFire.UI.Graphics.Models.Import;
using U3DImportModel = SpinFire.UI.Graphics.Models.Import.U3DImportModel;

namespace SpinFire.UI.Graphics.Models.Options.Import
{
    public class U3DOptionsModel : ExchangeImportOptionsModel
    {
        private DefaultUnitsOptionModel _defaultUnitsOptionModel;
        private BoolOptionModel _importWireframesOptionModel;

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
            // Built only while OptionModels is null, so InitializeOptions must have run before the
            // first call.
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
                // The cast throws InvalidCastException unless ImportExportModel is an
                // ExchangeImportModel.
                this._defaultUnitsOptionModel = new DefaultUnitsOptionModel(
                    (ExchangeImportModel)this.ImportExportModel,
                    DefaultUnitsOptionName,
                    GeneralGroupName,
                    MiscGroupName);

                // Wireframes goes in the filter group, while default units sits under the general
                // and misc groups.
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
        /// Passes the U3D name and settings; the option models are created only in
        /// InitializeOptions.
        /// </summary>
        public U3DOptionsModel(U3DImportModel u3dImportModel, ISettingsWrapper settings) : 
            base(u3dImportModel, "U3D", settings)
        {   
        }
    }
}
