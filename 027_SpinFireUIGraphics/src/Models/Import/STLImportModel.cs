/*
 * Connects STL import to the UI. An options model built over the stored STL settings is
 * initialized and its values are copied into the STLOptions given to the base. The copy repeats on
 * each UpdateOptionModel call, and Copy starts from a newly constructed instance.
 */
using SpinFire.Common.Properties;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Import;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Import;
using SpinFire.UI.Graphics.Models.Options.Import;

namespace SpinFire.UI.Graphics.Models.Import
{
    public class STLImportModel : global::SpinFire.Graphics.Models.Import.STLImportModel
    {
        private readonly STLOptionsModel _optionsModel;

        #region Constructors

        public STLImportModel()
          : base(new STLOptions())
        {
            STLOptionsModel model = new STLOptionsModel(this, new ApplicationSettingsWrapper(ImportSTLSettings.Default));
            model.InitializeOptions();
            OptionsModel = model;
            // Must precede UpdateImportExportOptions, which reads this field.
            _optionsModel = model;
            UpdateImportExportOptions();
        }

        #endregion
        #region Public Methods

        public override void UpdateOptionModel(OptionModel changedOptionModel)
        {
            base.UpdateOptionModel(changedOptionModel);
            // Recopies all eight mapped values after the base handling.
            UpdateImportExportOptions();
        }

        public override ImportModel Copy()
        {
            return Copy(new STLImportModel());
        }

        #endregion
        #region Internal Methods

        internal override void UpdateImportExportOptions()
        {
            // Copies the units, colors, solid and shell filters, edge generation, thumbnail and
            // loading flags. ImportOpenShells feeds Surfaces.
            Options.DefaultUnits = _optionsModel.DefaultUnits;
            Options.RandomColors = _optionsModel.RandomColors;
            Options.Solids = _optionsModel.ImportSolids;
            Options.Surfaces = _optionsModel.ImportOpenShells;
            Options.PreventThumbnailCreation = _optionsModel.PreventThumbnailCreation;
            Options.GenerateMissingEdges = _optionsModel.GenerateMissingEdges;
            Options.LoadSurfacesOnDemand = _optionsModel.LoadSurfacesOnDemand;
            Options.StaticModelEnabled = _optionsModel.StaticModelEnabled;
        }

        #endregion
    }
}
