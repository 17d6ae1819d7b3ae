/*
 * Holds the VdaFs import options: a single wireframes flag on top of the B-rep options of its base
 * class. InitializeOptions creates the flag once before calling the base. GetOptions adds it to
 * the base list, then sorts and caches the result in OptionModels.
 */
using SpinFire.Common.Interfaces;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Options;
using System.Collections.Generic;
using SpinFire.UI.Graphics.Models.Import;

namespace SpinFire.UI.Graphics.Models.Options.Import
{
    public class VDAFSOptionsModel : ExchangeImportWithBRepOptionsModel
    {
        private BoolOptionModel _importWireframesOptionModel;

        public bool ImportWireframes
        {
            get { return this._importWireframesOptionModel.Value; }
            set { this._importWireframesOptionModel.Value = value; }
        }

        public override List<OptionModel> GetOptions()
        {
            // The cached list is reused on later calls, and the first call must come after
            // InitializeOptions.
            if (this.OptionModels == null)
            {
                List<OptionModel> options = base.GetOptions();
                options.Add(this._importWireframesOptionModel);
                this.OptionModels = ImportExportOptionsModel.SortOptions(options);
            }

            return this.OptionModels;
        }

        public override void InitializeOptions()
        {
            if (!AreOptionsInitialized)
            {
                // Placed in the filter group, like the wireframes option of the other exchange
                // importers.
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
        /// Passes the VdaFs name to the base; no option model exists until InitializeOptions runs.
        /// </summary>
        public VDAFSOptionsModel(VDAFSImportModel vdaFSImportModel, ISettingsWrapper settings) : base(vdaFSImportModel,
            "VdaFs", settings)
        {   
        }
    }
}
