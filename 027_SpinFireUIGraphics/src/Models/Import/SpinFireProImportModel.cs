/*
 * Gives the graphics-layer SpinFire Pro import model a settings-backed UI options model. There is
 * no per-property copy into an options object here, and Copy builds a fresh instance for the base
 * class.
 */
using SpinFire.Common.Models;
using SpinFire.Graphics.Models;
using SpinFire.IO.Options.Import;
using SpinFire.UI.Graphics.Models.Options.Import;
using ImportModel = SpinFire.Graphics.Models.Import.ImportModel;

namespace SpinFire.UI.Graphics.Models.Import
{
    public class SpinFireProImportModel : SpinFire.Graphics.Models.Import.SpinFireProImportModel
    {
        public override ImportModel Copy()
        {
            return base.Copy(new SpinFireProImportModel());
        }

        #region Constructor
        public SpinFireProImportModel()
        {
            // The options model is kept only through OptionsModel, with no field of its own, and
            // is backed by the default SpinFire Pro import settings.
            SpinFireProOptionsModel optionsModel = new SpinFireProOptionsModel(this, new ApplicationSettingsWrapper(Common.Properties.ImportSpinFireProSettings.Default));
            optionsModel.InitializeOptions();
            OptionsModel = optionsModel;
        }
        #endregion
    }
}
