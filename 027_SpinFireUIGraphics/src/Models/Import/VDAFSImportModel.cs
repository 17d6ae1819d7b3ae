/*
 * Connects VDA-FS import to the UI. An options model over the stored VDA-FS settings is
 * initialized, and its values are copied into the VDAFSOptions passed to the base. The copy
 * repeats on each UpdateOptionModel call, so Options follows every change routed through that
 * method.
 */
using SpinFire.Common.Properties;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Import;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Import;
using SpinFire.UI.Graphics.Models.Options.Import;

namespace SpinFire.UI.Graphics.Models.Import
{
    public class VDAFSImportModel : global::SpinFire.Graphics.Models.Import.VDAFSImportModel
    {
        private readonly VDAFSOptionsModel _optionsModel;

        #region Constructors

        public VDAFSImportModel()
          : base(new VDAFSOptions())
        {
            VDAFSOptionsModel model = new VDAFSOptionsModel(this, new ApplicationSettingsWrapper(ImportVdaFsSettings.Default));
            model.InitializeOptions();
            OptionsModel = model;
            // Assigned before the copy call below, which reads this field and would throw on null.
            _optionsModel = model;
            UpdateImportExportOptions();
        }

        #endregion
        #region Public Methods

        public override void UpdateOptionModel(OptionModel changedOptionModel)
        {
            base.UpdateOptionModel(changedOptionModel);
            // The base handling runs first, then the full mapped set is copied again, not only the
            // changed option.
            UpdateImportExportOptions();
        }

        public override ImportModel Copy()
        {
            // The new instance has already loaded its options from settings in its constructor.
            return Copy(new VDAFSImportModel());
        }

        #endregion
        #region Internal Methods

        internal override void UpdateImportExportOptions()
        {
            // Copies tessellation, B-rep, sewing, geometry filters and loading flags. Unlike the
            // STEP models, there are no PMI, attribute or hidden-object values here.
            Options.TessellationUseCurvature = _optionsModel.TessellationUseCurvature;
            Options.AccurateTessellation = _optionsModel.AccurateTessellation;
            Options.BRepMode = _optionsModel.BRepMode;
            Options.Sew = _optionsModel.Sew;
            Options.SewingTolerance = _optionsModel.SewingTolerance;
            Options.Solids = _optionsModel.ImportSolids;
            // Surfaces takes its value from ImportOpenShells, not from a surfaces-named option.
            Options.Surfaces = _optionsModel.ImportOpenShells;
            Options.TessellationAngleTolerance = _optionsModel.TessellationAngleTolerance;
            Options.TessellationChordHeightLimit = _optionsModel.TessellationChordHeightLimit;
            Options.TessellationChordHeightRatio = _optionsModel.TessellationChordHeightRatio;
            Options.TessellationChordLimitType = _optionsModel.TessellationChordLimitType;
            Options.TessellationLevel = _optionsModel.TessellationLevel;
            Options.TessellationMaximumStitchLength = _optionsModel.TessellationMaximumStitchLength;
            Options.TessellationGridAligned = _optionsModel.TessellationGridAligned;
            Options.Wireframes = _optionsModel.ImportWireframes;
            Options.PreventThumbnailCreation = _optionsModel.PreventThumbnailCreation;
            Options.LoadSurfacesOnDemand = _optionsModel.LoadSurfacesOnDemand;
            Options.StaticModelEnabled = _optionsModel.StaticModelEnabled;
        }

        #endregion
    }
}
