/*
 * Connects 3MF import to the UI. An options model over the stored 3MF settings is initialized, and
 * its values are copied into the ThreeMFOptions passed to the base. The copy runs again on each
 * UpdateOptionModel call, and Copy starts from a fresh instance.
 */
using SpinFire.Common.Properties;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Import;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Import;
using SpinFire.UI.Graphics.Models.Options.Import;

namespace SpinFire.UI.Graphics.Models.Import
{
    public class ThreeMFImportModel : global::SpinFire.Graphics.Models.Import.ThreeMFImportModel
    {
        private readonly ThreeMFOptionsModel _optionsModel;

        #region Constructors

        public ThreeMFImportModel()
          : base(new ThreeMFOptions())
        {
            ThreeMFOptionsModel model = new ThreeMFOptionsModel(this, new ApplicationSettingsWrapper(ImportThreeMFSettings.Default));
            model.InitializeOptions();
            OptionsModel = model;
            // Assigned before the copy call, which reads this field.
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
            // The constructor of the new instance has already read the stored settings.
            return Copy(new ThreeMFImportModel());
        }

        #endregion
        #region Internal Methods

        internal override void UpdateImportExportOptions()
        {
            // The same five values as the 3DS model are copied. ImportOpenShells becomes Surfaces.
            Options.Solids = _optionsModel.ImportSolids;
            Options.Surfaces = _optionsModel.ImportOpenShells;
            Options.PreventThumbnailCreation = _optionsModel.PreventThumbnailCreation;
            Options.LoadSurfacesOnDemand = _optionsModel.LoadSurfacesOnDemand;
            Options.StaticModelEnabled = _optionsModel.StaticModelEnabled;
        }

        #endregion
    }
}
