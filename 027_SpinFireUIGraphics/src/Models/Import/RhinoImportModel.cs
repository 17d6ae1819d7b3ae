/*
 * Adapts the graphics-layer Rhino import model to a UI options model whose values come from the
 * stored Rhino import settings. The constructor creates and initializes that model, publishes it
 * as OptionsModel and fills Options from it. After the base class handles an option model change,
 * UpdateOptionModel copies the values again so the two stay aligned. Copy passes the base class a
 * new instance prepared the same way.
 */
using SpinFire.UI.Graphics.Models.Options.Import;
using SpinFire.Graphics.Models;
using SpinFire.IO.Options.Import;
using ImportModel = SpinFire.Graphics.Models.Import.ImportModel;

namespace SpinFire.UI.Graphics.Models.Import
{
    public class RhinoImportModel : SpinFire.Graphics.Models.Import.RhinoImportModel
    {
        private readonly RhinoOptionsModel _optionsModel;

        /// <summary>
        /// Overwrites Options from the options model, covering B-rep mode, sewing, tessellation
        /// tuning, wireframes, rendered-mode colors and loading switches.
        /// </summary>
        internal override void UpdateImportExportOptions()
        {
            Options.TessellationUseCurvature = _optionsModel.TessellationUseCurvature;
            Options.AccurateTessellation = _optionsModel.AccurateTessellation;
            Options.BRepMode = _optionsModel.BRepMode;
            // The UI flag ImportRenderedModeColors is stored under the shorter name
            // RenderedModeColors.
            Options.RenderedModeColors = _optionsModel.ImportRenderedModeColors;
            Options.Sew = _optionsModel.Sew;
            Options.SewingTolerance = _optionsModel.SewingTolerance;
            Options.Solids = _optionsModel.ImportSolids;
            // ImportOpenShells maps to Surfaces.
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

        public override void UpdateOptionModel(SpinFire.Graphics.Models.Options.OptionModel changedOptionModel)
        {
            // The base runs first, so the copy that follows sees the option model as the base
            // class left it.
            base.UpdateOptionModel(changedOptionModel);
            UpdateImportExportOptions();
        }

        public override ImportModel Copy()
        {
            // The fresh instance carries its own Rhino options model from settings before
            // base.Copy is applied to it.
            return base.Copy(new RhinoImportModel());
        }

        #region Constructor
        public RhinoImportModel()
            : base(new RhinoOptions())
        {
            // Backed by a wrapper around the default Rhino import settings, with this import model
            // handed to the options model.
            _optionsModel = new RhinoOptionsModel(this, new ApplicationSettingsWrapper(Common.Properties.ImportRhinoSettings.Default));
            _optionsModel.InitializeOptions();
            OptionsModel = _optionsModel;
            // Runs after InitializeOptions and the field assignment, because it reads
            // _optionsModel, which is null until then.
            UpdateImportExportOptions();
        }
        #endregion
    }
}
