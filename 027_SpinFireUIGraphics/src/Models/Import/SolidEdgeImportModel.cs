/*
 * Connects the graphics-layer Solid Edge import model to a UI options model fed from the stored
 * Solid Edge import settings. Construction creates the options model, initializes it, exposes it
 * through OptionsModel and copies its values into Options. UpdateOptionModel lets the base class
 * handle a change and then re-copies, keeping Options in step with the UI. Copy gives the base
 * class a newly constructed instance that already has its own settings-backed options.
 */
using SpinFire.UI.Graphics.Models.Options.Import;
using SpinFire.Graphics.Models;
using SpinFire.IO.Options.Import;
using ImportModel = SpinFire.Graphics.Models.Import.ImportModel;

namespace SpinFire.UI.Graphics.Models.Import
{
    public class SolidEdgeImportModel : SpinFire.Graphics.Models.Import.SolidEdgeImportModel
    {
        /// <summary>
        /// Assigned once during construction and read throughout UpdateImportExportOptions.
        /// </summary>
        private readonly SolidEdgeOptionsModel _optionsModel;

        /// <summary>
        /// Copies attribute, construction, hidden-content, search-directory, sewing and
        /// tessellation settings into Options, replacing their previous values.
        /// </summary>
        internal override void UpdateImportExportOptions()
        {
            Options.TessellationUseCurvature = _optionsModel.TessellationUseCurvature;
            Options.AccurateTessellation = _optionsModel.AccurateTessellation;
            Options.Attributes = _optionsModel.ImportAttributes;
            Options.BRepMode = _optionsModel.BRepMode;
            Options.BlackAndWhite = _optionsModel.BlackAndWhite;
            // Construction-and-references and construction entities are separate flags, and each
            // keeps its own target property.
            Options.ConstructionAndReferences = _optionsModel.ImportConstructionAndReferences;
            Options.ConstructionEntities = _optionsModel.ImportConstructionEntities;
            // Hidden entities and hidden objects are copied as two independent switches.
            Options.HiddenEntities = _optionsModel.ImportHiddenEntities;
            Options.HiddenObjects = _optionsModel.ImportHiddenObjects;
            Options.LineThickness = _optionsModel.LineThickness;
            Options.RecursiveDirectorySearch = _optionsModel.RecursiveDirectorySearch;
            Options.SearchDirectories = _optionsModel.SearchDirectories;
            Options.Sew = _optionsModel.Sew;
            Options.SewingTolerance = _optionsModel.SewingTolerance;
            Options.Solids = _optionsModel.ImportSolids;
            // ImportOpenShells is stored as Surfaces.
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
            // The copy runs after the base call, so Options mirrors the option model after the
            // base class has acted on the change.
            base.UpdateOptionModel(changedOptionModel);
            UpdateImportExportOptions();
        }

        public override ImportModel Copy()
        {
            // The parameterless constructor gives the new instance its own SolidEdgeOptions and
            // initialized options model before base.Copy receives it.
            return base.Copy(new SolidEdgeImportModel());
        }

        #region Constructor
        public SolidEdgeImportModel()
            : base(new SolidEdgeOptions())
        {
            // The default Solid Edge import settings, wrapped, back the options model, which also
            // receives this import model.
            _optionsModel = new SolidEdgeOptionsModel(this, new ApplicationSettingsWrapper(Common.Properties.ImportSolidEdgeSettings.Default));
            _optionsModel.InitializeOptions();
            OptionsModel = _optionsModel;
            // Kept after the assignment and initialization so the copy reads a non-null,
            // initialized _optionsModel.
            UpdateImportExportOptions();
        }
        #endregion
    }
}
