/*
 * Connects the graphics-layer PRC import model to a UI options model whose values come from the
 * stored PRC import settings. The constructor builds that options model, lets it initialize,
 * publishes it through OptionsModel and then copies its values onto the importer's Options object.
 * When a change is reported through UpdateOptionModel, the base class handles it first and the
 * same copy runs again, so Options keeps following the UI model. Copy hands the base class a fresh
 * instance that has already gone through this whole setup.
 */
using System.Drawing;
using SpinFire.Common.Models;
using SpinFire.Graphics.Models;
using SpinFire.IO.Options.Import;
using SpinFire.UI.Graphics.Models.Options.Import;
using ImportModel = SpinFire.Graphics.Models.Import.ImportModel;

namespace SpinFire.UI.Graphics.Models.Import
{
    public class PRCImportModel : SpinFire.Graphics.Models.Import.PRCImportModel
    {
        /// <summary>
        /// Assigned once in the constructor and read by UpdateImportExportOptions, where every
        /// value written into Options comes from it.
        /// </summary>
        private readonly PRCOptionsModel _optionsModel;

        /// <summary>
        /// Writes the UI option values into Options one property at a time, overwriting what
        /// Options held before. Most names match, but several change on the way, for example
        /// ImportOpenShells becomes Surfaces and ImportSolids becomes Solids.
        /// </summary>
        internal override void UpdateImportExportOptions()
        {
            Options.TessellationUseCurvature = _optionsModel.TessellationUseCurvature;
            Options.AccurateTessellation = _optionsModel.AccurateTessellation;
            Options.BRepMode = _optionsModel.BRepMode;
            Options.ConstructionAndReferences = _optionsModel.ImportConstructionAndReferences;
            Options.HiddenObjects = _optionsModel.ImportHiddenObjects;
            Options.FeatureTrees = _optionsModel.ImportFeatureTrees;
            Options.PMI = _optionsModel.ImportPMI;
            // The color is rebuilt from its alpha, red, green and blue parts into a
            // System.Drawing.Color. For example, A 255, R 0, G 128, B 255 gives an opaque color
            // with exactly those channels.
            Options.PMIColor =
                Color.FromArgb(_optionsModel.PMIColor.A, _optionsModel.PMIColor.R, _optionsModel.PMIColor.G,
                    _optionsModel.PMIColor.B);
            // If PMIFont is null, is not a FontModel, or has a null Name, the literal Arial
            // Unicode MS is used, so this line never stores null.
            Options.PMIFont = (_optionsModel.PMIFont as FontModel)?.Name ?? "Arial Unicode MS";
            Options.PMIOverrideColor = _optionsModel.PMIOverrideColor;
            Options.PMIOverrideFont = _optionsModel.PMIOverrideFont;
            Options.PMIPrecision = _optionsModel.PMIPrecision;
            Options.PMIUnits = _optionsModel.PMIUnits;
            Options.RecursiveDirectorySearch = _optionsModel.RecursiveDirectorySearch;
            Options.SearchDirectories = _optionsModel.SearchDirectories;
            Options.Sew = _optionsModel.Sew;
            Options.SewingTolerance = _optionsModel.SewingTolerance;
            Options.Solids = _optionsModel.ImportSolids;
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
            Options.GenerateMissingEdges = _optionsModel.GenerateMissingEdges;
            Options.LoadSurfacesOnDemand = _optionsModel.LoadSurfacesOnDemand;
            Options.StaticModelEnabled = _optionsModel.StaticModelEnabled;
            Options.FrontFacingPMI = _optionsModel.FrontFacingPMI;
            Options.FrontRenderedPMI = _optionsModel.FrontRenderedPMI;
            Options.HidePMIOnLoad = _optionsModel.HidePMIOnLoad;
        }

        public override void UpdateOptionModel(SpinFire.Graphics.Models.Options.OptionModel changedOptionModel)
        {
            // The base handling runs first, and the copy then refreshes Options from the option
            // model after whatever the base class did with the change.
            base.UpdateOptionModel(changedOptionModel);
            UpdateImportExportOptions();
        }

        public override ImportModel Copy()
        {
            // The new instance goes through the parameterless constructor, so it already has its
            // own PRCOptions, its own settings-backed options model and a filled Options before
            // base.Copy receives it.
            return base.Copy(new PRCImportModel());
        }

        #region Constructor
        public PRCImportModel()
            : base(new PRCOptions())
        {
            // The options model receives this import model and a wrapper around the default PRC
            // import settings instance, which backs its values.
            _optionsModel = new PRCOptionsModel(this, new ApplicationSettingsWrapper(Common.Properties.ImportPRCSettings.Default));
            _optionsModel.InitializeOptions();
            OptionsModel = _optionsModel;
            // This must stay after the field assignment and InitializeOptions. Any earlier,
            // _optionsModel would still be null and the copy would throw, or it would copy values
            // that are not yet initialized.
            UpdateImportExportOptions();
        }
        #endregion
    }
}
