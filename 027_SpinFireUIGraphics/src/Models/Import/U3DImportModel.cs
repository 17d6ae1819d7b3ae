/*
 * Connects U3D import to the UI. An options model over the stored U3D settings is initialized, and
 * its values are copied into the U3DOptions given to the base. The copy repeats on each
 * UpdateOptionModel call, and Copy uses a newly constructed instance.
 */
using SpinFire.Common.Properties;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Import;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Import;
using SpinFire.UI.Graphics.Models.Options.Import;

namespace SpinFire.UI.Graphics.Models.Import
{
    public class U3DImportModel : global::SpinFire.Graphics.Models.Import.U3DImportModel
    {
        private readonly U3DOptionsModel _optionsModel;

        #region Constructors

        public U3DImportModel()
          : base(new U3DOptions())
        {
            U3DOptionsModel model = new U3DOptionsModel(this, new ApplicationSettingsWrapper(ImportU3DSettings.Default));
            model.InitializeOptions();
            OptionsModel = model;
            // Must come before UpdateImportExportOptions, which dereferences this field.
            _optionsModel = model;
            UpdateImportExportOptions();
        }

        #endregion
        #region Public Methods

        public override void UpdateOptionModel(OptionModel changedOptionModel)
        {
            base.UpdateOptionModel(changedOptionModel);
            // Recopies all seven mapped values after the base handling.
            UpdateImportExportOptions();
        }

        public override ImportModel Copy()
        {
            return Copy(new U3DImportModel());
        }

        #endregion
        #region Internal Methods

        internal override void UpdateImportExportOptions()
        {
            // Adds default units and wireframes to the solid, shell, thumbnail and loading flags.
            // ImportOpenShells feeds Surfaces.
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
