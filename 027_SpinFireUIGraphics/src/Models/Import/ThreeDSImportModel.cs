/*
 * Connects 3DS import to the UI. An options model over the stored 3DS settings is initialized,
 * then its values are copied into the ThreeDSOptions passed to the base. That copy runs again on
 * each UpdateOptionModel call, and Copy builds from a fresh instance.
 */
using SpinFire.Common.Properties;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Import;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Import;
using SpinFire.UI.Graphics.Models.Options.Import;

namespace SpinFire.UI.Graphics.Models.Import
{
    public class ThreeDSImportModel : global::SpinFire.Graphics.Models.Import.ThreeDSImportModel
    {
        private readonly ThreeDSOptionsModel _optionsModel;

        #region Constructors

        public ThreeDSImportModel()
          : base(new ThreeDSOptions())
        {
            ThreeDSOptionsModel model = new ThreeDSOptionsModel(this, new ApplicationSettingsWrapper(ImportThreeDSSettings.Default));
            model.InitializeOptions();
            OptionsModel = model;
            // Needed before the next line, because UpdateImportExportOptions reads this field.
            _optionsModel = model;
            UpdateImportExportOptions();
        }

        #endregion
        #region Public Methods

        public override void UpdateOptionModel(OptionModel changedOptionModel)
        {
            base.UpdateOptionModel(changedOptionModel);
            UpdateImportExportOptions();
        }

        public override ImportModel Copy()
        {
            // The fresh instance has loaded options from settings before Copy receives it.
            return Copy(new ThreeDSImportModel());
        }

        #endregion
        #region Internal Methods

        internal override void UpdateImportExportOptions()
        {
            // Five values are copied. ImportOpenShells feeds Surfaces, and there is no unit or
            // wireframe setting here.
            Options.Solids = _optionsModel.ImportSolids;
            Options.Surfaces = _optionsModel.ImportOpenShells;
            Options.PreventThumbnailCreation = _optionsModel.PreventThumbnailCreation;
            Options.LoadSurfacesOnDemand = _optionsModel.LoadSurfacesOnDemand;
            Options.StaticModelEnabled = _optionsModel.StaticModelEnabled;
        }

        #endregion
    }
}
