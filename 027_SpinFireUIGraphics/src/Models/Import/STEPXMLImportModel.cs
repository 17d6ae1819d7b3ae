/*
 * Adapts the shared STEP XML import model to the UI layer. It builds an options model from the
 * stored STEP XML settings and copies its values into the STEPXMLOptions passed to the base. The
 * copy runs at the end of construction and again on each UpdateOptionModel call.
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
    public class STEPXMLImportModel : global::SpinFire.Graphics.Models.Import.STEPXMLImportModel
    {
        /// <summary>
        /// The same instance as the base OptionsModel, kept here with its concrete type so the copy
        /// method can read its STEP XML values directly.
        /// </summary>
        private readonly STEPXMLOptionsModel _optionsModel;

        #region Constructors

        public STEPXMLImportModel()
            : base(new STEPXMLOptions())
        {
            STEPXMLOptionsModel model = new STEPXMLOptionsModel(this, new ApplicationSettingsWrapper(ImportSTEPXMLSettings.Default));
            model.InitializeOptions();
            OptionsModel = model;
            // Assigned before the copy call below, which dereferences this field.
            _optionsModel = model;
            UpdateImportExportOptions();
        }

        #endregion
        #region Public Methods

        public override void UpdateOptionModel(OptionModel changedOptionModel)
        {
            base.UpdateOptionModel(changedOptionModel);
            // Base handling runs first, then every mapped value is copied again.
            UpdateImportExportOptions();
        }

        public override ImportModel Copy()
        {
            // The new instance's constructor has already read the stored settings before Copy
            // receives it.
            return Copy(new STEPXMLImportModel());
        }

        #endregion
        #region Internal Methods

        /// <summary>
        /// Copies the tessellation, sewing, PMI and import-filter values into Options. Compared
        /// with the STEP model's copy method, this one sets no search-directory, color-preference,
        /// healing, splitting or validation members.
        /// </summary>
        internal override void UpdateImportExportOptions()
        {
            Options.TessellationUseCurvature = _optionsModel.TessellationUseCurvature;
            Options.AccurateTessellation = _optionsModel.AccurateTessellation;
            Options.Attributes = _optionsModel.ImportAttributes;
            Options.BRepMode = _optionsModel.BRepMode;
            Options.ConstructionAndReferences = _optionsModel.ImportConstructionAndReferences;
            Options.HiddenObjects = _optionsModel.ImportHiddenObjects;
            Options.PMI = _optionsModel.ImportPMI;
            // Converts to System.Drawing.Color component by component; A 128, R 255, G 0, B 0
            // gives half-transparent red.
            Options.PMIColor = Color.FromArgb(_optionsModel.PMIColor.A, _optionsModel.PMIColor.R, _optionsModel.PMIColor.G, _optionsModel.PMIColor.B);
            // A null or non-FontModel PMIFont, or a null Name, yields "Arial Unicode MS".
            Options.PMIFont = (_optionsModel.PMIFont as FontModel)?.Name ?? "Arial Unicode MS";
            Options.PMIOverrideColor = _optionsModel.PMIOverrideColor;
            Options.PMIOverrideFont = _optionsModel.PMIOverrideFont;
            Options.PMIPrecision = _optionsModel.PMIPrecision;
            Options.PMIUnits = _optionsModel.PMIUnits;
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
            Options.LoadSurfacesOnDemand = _optionsModel.LoadSurfacesOnDemand;
            Options.StaticModelEnabled = _optionsModel.StaticModelEnabled;
            Options.FrontFacingPMI = _optionsModel.FrontFacingPMI;
            Options.FrontRenderedPMI = _optionsModel.FrontRenderedPMI;
            Options.HidePMIOnLoad = _optionsModel.HidePMIOnLoad;
        }

        #endregion
    }
}
