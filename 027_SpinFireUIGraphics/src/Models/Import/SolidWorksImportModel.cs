/*
 * Links the graphics-layer SolidWorks import model to a UI options model whose values are backed
 * by the stored SolidWorks import settings. The constructor creates the options model, initializes
 * it, sets it as OptionsModel and then copies its values into Options. Every UpdateOptionModel
 * call forwards the changed model to the base class and then redoes that copy, so Options stays
 * aligned with the UI. Copy supplies the base class with a new instance that has been through the
 * same setup.
 */
using SpinFire.UI.Graphics.Models.Options.Import;
using System.Drawing;
using SpinFire.Common.Models;
using SpinFire.Graphics.Models;
using SpinFire.IO.Options.Import;
using ImportModel = SpinFire.Graphics.Models.Import.ImportModel;

namespace SpinFire.UI.Graphics.Models.Import
{
    public class SolidWorksImportModel : SpinFire.Graphics.Models.Import.SolidWorksImportModel
    {
        /// <summary>
        /// Set in the constructor only. UpdateImportExportOptions reads every value it writes from
        /// this field.
        /// </summary>
        private readonly SolidWorksOptionsModel _optionsModel;

        /// <summary>
        /// Writes the options model into Options, including the SolidWorks configuration, shaded
        /// views, missing-part checks, PMI presentation and tessellation settings.
        /// </summary>
        internal override void UpdateImportExportOptions()
        {
            Options.TessellationUseCurvature = _optionsModel.TessellationUseCurvature;
            Options.AccurateTessellation = _optionsModel.AccurateTessellation;
            Options.Attributes = _optionsModel.ImportAttributes;
            Options.BRepMode = _optionsModel.BRepMode;
            Options.BlackAndWhite = _optionsModel.BlackAndWhite;
            Options.CheckForMissingParts = _optionsModel.CheckForMissingParts;
            // Configuration is passed through unchanged from the options model.
            Options.Configuration = _optionsModel.Configuration;
            Options.ConstructionEntities = _optionsModel.ImportConstructionEntities;
            Options.FeatureTrees = _optionsModel.ImportFeatureTrees;
            Options.HiddenEntities = _optionsModel.ImportHiddenEntities;
            Options.HiddenObjects = _optionsModel.ImportHiddenObjects;
            Options.LineThickness = _optionsModel.LineThickness;
            Options.PMI = _optionsModel.ImportPMI;
            // Converts the PMI color into a System.Drawing.Color from its four channels. For
            // example, A 255, R 255, G 255, B 0 yields opaque yellow.
            Options.PMIColor =
                Color.FromArgb(_optionsModel.PMIColor.A, _optionsModel.PMIColor.R, _optionsModel.PMIColor.G,
                    _optionsModel.PMIColor.B);
            // Falls back to Arial Unicode MS when PMIFont is null, is not a FontModel, or has no
            // Name, so Options.PMIFont is never assigned null here.
            Options.PMIFont = (_optionsModel.PMIFont as FontModel)?.Name ?? "Arial Unicode MS";
            Options.PMIOverrideColor = _optionsModel.PMIOverrideColor;
            Options.PMIOverrideFont = _optionsModel.PMIOverrideFont;
            Options.PMIPrecision = _optionsModel.PMIPrecision;
            Options.PMIUnits = _optionsModel.PMIUnits;
            Options.RecursiveDirectorySearch = _optionsModel.RecursiveDirectorySearch;
            Options.SearchDirectories = _optionsModel.SearchDirectories;
            Options.Sew = _optionsModel.Sew;
            Options.SewingTolerance = _optionsModel.SewingTolerance;
            // ShadedViews keeps the same name on both sides.
            Options.ShadedViews = _optionsModel.ShadedViews;
            Options.Solids = _optionsModel.ImportSolids;
            // ImportOpenShells is mapped onto Surfaces.
            Options.Surfaces = _optionsModel.ImportOpenShells;
            Options.TessellationAngleTolerance = _optionsModel.TessellationAngleTolerance;
            Options.TessellationChordHeightLimit = _optionsModel.TessellationChordHeightLimit;
            Options.TessellationChordHeightRatio = _optionsModel.TessellationChordHeightRatio;
            Options.TessellationChordLimitType = _optionsModel.TessellationChordLimitType;
            Options.TessellationLevel = _optionsModel.TessellationLevel;
            Options.TessellationMaximumStitchLength = _optionsModel.TessellationMaximumStitchLength;
            Options.TessellationGridAligned = _optionsModel.TessellationGridAligned;
            Options.PreventThumbnailCreation = _optionsModel.PreventThumbnailCreation;
            Options.LoadSurfacesOnDemand = _optionsModel.LoadSurfacesOnDemand;
            Options.StaticModelEnabled = _optionsModel.StaticModelEnabled;
            Options.FrontFacingPMI = _optionsModel.FrontFacingPMI;
            Options.FrontRenderedPMI = _optionsModel.FrontRenderedPMI;
            Options.HidePMIOnLoad = _optionsModel.HidePMIOnLoad;
        }

        public override void UpdateOptionModel(SpinFire.Graphics.Models.Options.OptionModel changedOptionModel)
        {
            // The order matters: the base class processes the change first, and the copy then
            // refreshes Options from the result.
            base.UpdateOptionModel(changedOptionModel);
            UpdateImportExportOptions();
        }

        public override ImportModel Copy()
        {
            // The new instance builds and fills its own SolidWorks options model in its
            // constructor before base.Copy works on it.
            return base.Copy(new SolidWorksImportModel());
        }

        #region Constructor
        public SolidWorksImportModel()
            : base(new SolidWorksOptions())
        {
            // Wraps the default SolidWorks import settings as the backing store and passes this
            // import model to the options model.
            _optionsModel = new SolidWorksOptionsModel(this, new ApplicationSettingsWrapper(Common.Properties.ImportSolidWorksSettings.Default));
            _optionsModel.InitializeOptions();
            OptionsModel = _optionsModel;
            // Must stay last, since it dereferences _optionsModel and should copy values after
            // InitializeOptions.
            UpdateImportExportOptions();
        }
        #endregion
    }
}
