/*
 * Holds the STL import options: default units, random colors and generating missing edges, on top
 * of the exchange import options. InitializeOptions creates the three option models once and then
 * calls the base. GetOptions appends them to the base list, sorts it and caches it in
 * OptionModels, so later calls return the same list. The properties need InitializeOptions to have
 * run first.
 */
using SpinFire.Common.Interfaces;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Import;
using SpinFire.Graphics.Models.Options;
using System.Collections.Generic;
using SpinFire.IO.Options;
using SpinFire.UI.Graphics.Models.Import;
using STLImportModel = SpinFire.UI.Graphics.Models.Import.STLImportModel;

namespace SpinFire.UI.Graphics.Models.Options.Import
{
    public class STLOptionsModel : ExchangeImportOptionsModel
    {
        private BoolOptionModel _randomColorsOptionModel;
        private DefaultUnitsOptionModel _defaultUnitsOptionModel;
        private BoolOptionModel _generateMissingEdgesOptionModel;

        public bool RandomColors
        {
            get { return this._randomColorsOptionModel.Value; }
            set { this._randomColorsOptionModel.Value = value; }
        }

        public DefaultUnits DefaultUnits
        {
            get { return this._defaultUnitsOptionModel.Value; }
            set { this._defaultUnitsOptionModel.Value = value; }
        }

        public bool GenerateMissingEdges
        {
            get { return this._generateMissingEdgesOptionModel.Value; }
            set { this._generateMissingEdgesOptionModel.Value = value; }
        }

        public override List<OptionModel> GetOptions()
        {
            // A one-time build: it must follow InitializeOptions so that all three fields hold
            // option models when they are added.
            if (this.OptionModels == null)
            {
                List<OptionModel> options = base.GetOptions();
                options.Add(this._defaultUnitsOptionModel);
                options.Add(this._randomColorsOptionModel);
                options.Add(this._generateMissingEdgesOptionModel);
                this.OptionModels = ImportExportOptionsModel.SortOptions(options);
            }

            return this.OptionModels;
        }

        public override void InitializeOptions()
        {
            if (!AreOptionsInitialized)
            {
                // Requires ImportExportModel to be an ExchangeImportModel; otherwise the cast
                // throws InvalidCastException.
                this._defaultUnitsOptionModel = new DefaultUnitsOptionModel(
                    (ExchangeImportModel)this.ImportExportModel,
                    DefaultUnitsOptionName,
                    GeneralGroupName,
                    MiscGroupName);

                // Default units and random colors both sit under GeneralGroupName, with
                // MiscGroupName as the second grouping argument.
                this._randomColorsOptionModel = new BoolOptionModel(
                    ImportExportModel,
                    RandomColorsOptionName,
                    true, null, 0, 0,
                    GeneralGroupName,
                    MiscGroupName);

                // Missing-edge generation goes under PerformanceGroupName instead, with the same
                // MiscGroupName second argument.
                this._generateMissingEdgesOptionModel = new BoolOptionModel(ImportExportModel, "GenerateMissingEdges",
                    true, null, 0, 0, PerformanceGroupName, MiscGroupName);
                base.InitializeOptions();
            }
        }

        /// <summary>
        /// Passes the STL name; the option models are created later, in InitializeOptions.
        /// </summary>
        public STLOptionsModel(STLImportModel stlImportModel, ISettingsWrapper settings) : base(stlImportModel, "STL",
            settings)
        {   
        }
    }
}
