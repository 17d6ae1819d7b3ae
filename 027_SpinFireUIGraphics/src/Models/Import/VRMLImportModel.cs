/*
 * Connects VRML import to the UI. An options model over the stored VRML settings is initialized,
 * and its values are copied into the VRMLOptions given to the base. The copy runs again on each
 * UpdateOptionModel call, and Copy uses a fresh instance.
 */
using SpinFire.Common.Properties;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Import;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Import;
using SpinFire.UI.Graphics.Models.Options.Import;

namespace SpinFire.UI.Graphics.Models.Import
{
    public class VRMLImportModel : global::SpinFire.Graphics.Models.Import.VRMLImportModel
    {
        private readonly VRMLOptionsModel _optionsModel;

        #region Constructors

        public VRMLImportModel()
          : base(new VRMLOptions())
        {
            VRMLOptionsModel model = new VRMLOptionsModel(this, new ApplicationSettingsWrapper(ImportVrmlSettings.Default));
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
            // The new instance's constructor has already read the stored settings.
            return Copy(new VRMLImportModel());
        }

        #endregion
        #region Internal Methods

        internal override void UpdateImportExportOptions()
        {
            // The same seven values as the U3D model are copied. ImportOpenShells feeds Surfaces.
            Options.DefaultUnits = _optionsModel.DefaultUnits;
            Options.Solids = _optionsModel.ImportSolids;
            Options.Surfaces = _optionsModel.ImportOpenShells;
            Options.Wireframes = _optionsModel.ImportWireframes;
            Options.PreventThumbnailCreation = _optionsModel.PreventThumbnailCreation;
            Options.LoadSurfacesOnDemand = _optionsModel.LoadSurfacesOnDemand;
            Options.StaticModelEnabled = _optionsModel.StaticModelEnabled;
        }

        #endregion
    }
}
