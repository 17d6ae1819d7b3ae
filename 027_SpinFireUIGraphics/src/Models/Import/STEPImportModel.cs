/*
 * Adapts the shared STEP import model to the UI layer. It builds an options model from the stored
 * STEP import settings and copies its values into the STEPOptions object handed to the base
 * constructor. The copy runs once during construction and again on each UpdateOptionModel call, so
 * Options follows what the options model holds.
 */
using System.Drawing;
using SpinFire.Common.Models;
using SpinFire.Common.Properties;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Import;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Import;
using SpinFire.UI.Graphics.Models.Options.Import;

namespace SpinFire.UI.Graphics.Models.Import
{
    public class STEPImportModel : global::SpinFire.Graphics.Models.Import.STEPImportModel
    {
        /// <summary>
        /// The same instance is also assigned to the base OptionsModel; keeping it here with its
        /// concrete type lets the copy method read STEP-specific values without casting.
        /// </summary>
        private readonly STEPOptionsModel _optionsModel;

        #region Constructors

        public STEPImportModel()
          : base(new STEPOptions())
        {
            STEPOptionsModel model = new STEPOptionsModel(this, new ApplicationSettingsWrapper(ImportSTEPSettings.Default));
            model.InitializeOptions();
            OptionsModel = model;
            // Must be assigned before the next line, because UpdateImportExportOptions reads this
            // field and would throw a NullReferenceException while it is still null.
            _optionsModel = model;
            // Fills Options from the freshly initialized values, so a new instance is usable
            // before any change arrives.
            UpdateImportExportOptions();
        }

        #endregion
        #region Public Methods

        public override void UpdateOptionModel(OptionModel changedOptionModel)
        {
            // Base handling runs first; then the whole mapped set is recopied, not just the
            // changed option.
            base.UpdateOptionModel(changedOptionModel);
            UpdateImportExportOptions();
        }

        public override ImportModel Copy()
        {
            // The instance passed to Copy has already loaded its options from settings through its
            // constructor.
            return Copy(new STEPImportModel());
        }

        #endregion
        #region Internal Methods

        /// <summary>
        /// One-way copy from the options model into Options. Several names differ between the two
        /// sides: ImportOpenShells feeds Surfaces, ImportAttributes feeds Attributes and ImportPMI
        /// feeds PMI.
        /// </summary>
        internal override void UpdateImportExportOptions()
        {
            Options.TessellationUseCurvature = _optionsModel.TessellationUseCurvature;
            Options.AccurateTessellation = _optionsModel.AccurateTessellation;
            Options.Attributes = _optionsModel.ImportAttributes;
            Options.BRepMode = _optionsModel.BRepMode;
            Options.ConstructionAndReferences = _optionsModel.ImportConstructionAndReferences;
            Options.Field = _optionsModel.Field;
            Options.FirstColorPreference = _optionsModel.FirstColorPreference;
            Options.HiddenObjects = _optionsModel.ImportHiddenObjects;
            Options.OrientationHealing = _optionsModel.OrientationHealing;
            Options.PMI = _optionsModel.ImportPMI;
            // Rebuilds the color as a System.Drawing.Color from its alpha, red, green and blue
            // parts. For example, A 255, R 0, G 0, B 255 gives opaque blue.
            Options.PMIColor = Color.FromArgb(_optionsModel.PMIColor.A, _optionsModel.PMIColor.R, _optionsModel.PMIColor.G, _optionsModel.PMIColor.B);
            // Falls back to "Arial Unicode MS" when PMIFont is null, is not a FontModel, or has a
            // null Name.
            Options.PMIFont = (_optionsModel.PMIFont as FontModel)?.Name ?? "Arial Unicode MS";
            Options.PMIOverrideColor = _optionsModel.PMIOverrideColor;
            Options.PMIOverrideFont = _optionsModel.PMIOverrideFont;
            Options.PMIPrecision = _optionsModel.PMIPrecision;
            Options.PMIUnits = _optionsModel.PMIUnits;
            Options.RandomColors = _optionsModel.RandomColors;
            Options.RecursiveDirectorySearch = _optionsModel.RecursiveDirectorySearch;
            Options.SearchDirectories = _optionsModel.SearchDirectories;
            Options.Sew = _optionsModel.Sew;
            Options.SewingTolerance = _optionsModel.SewingTolerance;
            Options.ShellBasedSurfaceModelSplitting = _optionsModel.ShellBasedSurfaceModelSplitting;
            Options.Solids = _optionsModel.ImportSolids;
            Options.Surfaces = _optionsModel.ImportOpenShells;
            Options.TessellationAngleTolerance = _optionsModel.TessellationAngleTolerance;
            Options.TessellationChordHeightLimit = _optionsModel.TessellationChordHeightLimit;
            Options.TessellationChordHeightRatio = _optionsModel.TessellationChordHeightRatio;
            Options.TessellationChordLimitType = _optionsModel.TessellationChordLimitType;
            Options.TessellationLevel = _optionsModel.TessellationLevel;
            Options.TessellationMaximumStitchLength = _optionsModel.TessellationMaximumStitchLength;
            Options.TessellationGridAligned = _optionsModel.TessellationGridAligned;
            Options.ValidationProperties = _optionsModel.ValidationProperties;
            Options.Wireframes = _optionsModel.ImportWireframes;
            Options.PreventThumbnailCreation = _optionsModel.PreventThumbnailCreation;
            Options.LoadSurfacesOnDemand = _optionsModel.LoadSurfacesOnDemand;
            Options.StaticModelEnabled = _optionsModel.StaticModelEnabled;
            Options.FrontFacingPMI = _optionsModel.FrontFacingPMI;
            Options.FrontRenderedPMI = _optionsModel.FrontRenderedPMI;
            Options.HidePMIOnLoad = _optionsModel.HidePMIOnLoad;
        }

        #endregion
    }
}
