/*
 * Holds the TIFF import options, a black-and-white flag and a smoothing flag, built on the plain
 * import options base rather than the exchange one. InitializeOptions creates both option models
 * once and then calls the base. GetOptions adds them to the base list, sorts it and caches it in
 * OptionModels.
 */
using System.Collections.Generic;
using System.Drawing;
using SpinFire.Common.Interfaces;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Options;
using SpinFire.UI.Graphics.Models.Import;

namespace SpinFire.UI.Graphics.Models.Options.Import
{
    public class TIFFOptionsModel : ImportOptionsModel
    {
        private BoolOptionModel _bwOptionModel;
        private BoolOptionModel _smoothOptionModel;

        public bool BlackAndWhite
        {
            get { return _bwOptionModel.Value; }
            set { _bwOptionModel.Value = value; }
        }

        public bool Smooth
        {
            get { return this._smoothOptionModel.Value; }
            set { this._smoothOptionModel.Value = value; }
        }

        public override List<OptionModel> GetOptions()
        {
            // The cached list is returned on every later call. The first call must come after
            // InitializeOptions so that both fields hold option models when they are added.
            if (this.OptionModels == null)
            {
                List<OptionModel> options = base.GetOptions();
                options.Add(this._bwOptionModel);
                options.Add(this._smoothOptionModel);
                this.OptionModels = ImportExportOptionsModel.SortOptions(options);
            }

            return this.OptionModels;
        }

        public override void InitializeOptions()
        {
            if (!AreOptionsInitialized)
            {
                // Black-and-white is placed in DrawingsGroupName, while the smoothing option below
                // takes only a name and the constructor's defaults.
                this._bwOptionModel = new BoolOptionModel(
                    this.ImportExportModel,
                    BlackAndWhiteOptionName,
                    true, null, 0, 0,
                    DrawingsGroupName,
                    null
                );

                this._smoothOptionModel = new BoolOptionModel(
                    this.ImportExportModel,
                    "Smooth"
                );
                base.InitializeOptions();
            }
        }

        public TIFFOptionsModel(TIFFImportModel tiffImportModel, ISettingsWrapper settings) : base(tiffImportModel, "TIFF", settings)
        {
        }
    }
}
