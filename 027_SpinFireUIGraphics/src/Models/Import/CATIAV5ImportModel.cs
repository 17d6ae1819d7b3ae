/*
 * Links the CATIA V5 import settings shown in the UI to the options object the importer reads. The
 * constructor wraps the stored CATIA V5 settings in a UI option model, initializes it, registers
 * it as the base option model and copies its values onto Options. Each later UpdateOptionModel
 * call lets the base handle the change first and then recopies the whole set. Copy goes through
 * the same constructor before the base takes over.
 */
using System.Drawing;

using SpinFire.Common.Models;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Import;
using SpinFire.Graphics.Models.Import;

namespace SpinFire.UI.Graphics.Models.Import
{
    public class CATIAV5ImportModel : SpinFire.Graphics.Models.Import.CATIAV5ImportModel
    {
        /// <summary>
        /// Set once in the constructor and readonly after that. The same instance feeds
        /// UpdateImportExportOptions and is the object stored in base.OptionsModel.
        /// </summary>
        private readonly SpinFire.UI.Graphics.Models.Options.Import.CATIAV5OptionsModel m_CATIAV5OptionsModel;

        /// <summary>
        /// Overwrites every listed Options property on each call, not just the one that changed.
        /// Names differ between the two sides: ImportX on the model usually feeds X on Options, and
        /// ImportOpenShells feeds Surfaces.
        /// </summary>
        internal override void UpdateImportExportOptions()
        {
            Options.TessellationUseCurvature = m_CATIAV5OptionsModel.TessellationUseCurvature;
            Options.AccurateTessellation = m_CATIAV5OptionsModel.AccurateTessellation;
            Options.Attributes = m_CATIAV5OptionsModel.ImportAttributes;
            Options.BRepMode = m_CATIAV5OptionsModel.BRepMode;
            Options.BlackAndWhite = m_CATIAV5OptionsModel.BlackAndWhite;
            Options.CachePath = m_CATIAV5OptionsModel.CachePath;
            Options.CheckForMissingParts = m_CATIAV5OptionsModel.CheckForMissingParts;
            Options.ConstructionAndReferences = m_CATIAV5OptionsModel.ImportConstructionAndReferences;
            Options.ConstructionEntities = m_CATIAV5OptionsModel.ImportConstructionEntities;
            Options.DefaultUnits = m_CATIAV5OptionsModel.DefaultUnits;
            Options.DetailSheets = m_CATIAV5OptionsModel.DetailSheets;
            Options.FeatureTrees = m_CATIAV5OptionsModel.ImportFeatureTrees;
            Options.HiddenEntities = m_CATIAV5OptionsModel.ImportHiddenEntities;
            Options.HiddenObjects = m_CATIAV5OptionsModel.ImportHiddenObjects;
            Options.LineThickness = m_CATIAV5OptionsModel.LineThickness;
            Options.PMI = m_CATIAV5OptionsModel.ImportPMI;
            // Builds a System.Drawing.Color from the model colour's four channels. For example,
            // A=255, R=255, G=0, B=0 gives opaque red.
            Options.PMIColor = Color.FromArgb(m_CATIAV5OptionsModel.PMIColor.A, m_CATIAV5OptionsModel.PMIColor.R, m_CATIAV5OptionsModel.PMIColor.G, m_CATIAV5OptionsModel.PMIColor.B);
            // Falls back to "Arial Unicode MS" when PMIFont is null, is not a FontModel, or has a
            // null Name. A FontModel named Consolas passes Consolas through.
            Options.PMIFont = (m_CATIAV5OptionsModel.PMIFont as FontModel)?.Name ?? "Arial Unicode MS";
            Options.PMIOverrideColor = m_CATIAV5OptionsModel.PMIOverrideColor;
            Options.PMIOverrideFont = m_CATIAV5OptionsModel.PMIOverrideFont;
            Options.PMIPrecision = m_CATIAV5OptionsModel.PMIPrecision;
            Options.PMIUnits = m_CATIAV5OptionsModel.PMIUnits;
            Options.RecursiveDirectorySearch = m_CATIAV5OptionsModel.RecursiveDirectorySearch;
            Options.SearchDirectories = m_CATIAV5OptionsModel.SearchDirectories;
            Options.Sew = m_CATIAV5OptionsModel.Sew;
            Options.SewingTolerance = m_CATIAV5OptionsModel.SewingTolerance;
            Options.Solids = m_CATIAV5OptionsModel.ImportSolids;
            Options.Surfaces = m_CATIAV5OptionsModel.ImportOpenShells;
            Options.TessellationAngleTolerance = m_CATIAV5OptionsModel.TessellationAngleTolerance;
            Options.TessellationChordHeightLimit = m_CATIAV5OptionsModel.TessellationChordHeightLimit;
            Options.TessellationChordHeightRatio = m_CATIAV5OptionsModel.TessellationChordHeightRatio;
            Options.TessellationChordLimitType = m_CATIAV5OptionsModel.TessellationChordLimitType;
            Options.TessellationLevel = m_CATIAV5OptionsModel.TessellationLevel;
            Options.TessellationMaximumStitchLength = m_CATIAV5OptionsModel.TessellationMaximumStitchLength;
            Options.TessellationGridAligned = m_CATIAV5OptionsModel.TessellationGridAligned;
            Options.Wireframes = m_CATIAV5OptionsModel.ImportWireframes;
            Options.PreventThumbnailCreation = m_CATIAV5OptionsModel.PreventThumbnailCreation;
            Options.LoadSurfacesOnDemand = m_CATIAV5OptionsModel.LoadSurfacesOnDemand;
            Options.StaticModelEnabled = m_CATIAV5OptionsModel.StaticModelEnabled;
            Options.FrontFacingPMI = m_CATIAV5OptionsModel.FrontFacingPMI;
            Options.FrontRenderedPMI = m_CATIAV5OptionsModel.FrontRenderedPMI;
            // These three parallel-import values are read from the nested
            // ParallelImportOptionsModel, not from the option model directly.
            Options.ParallelImportEnable = m_CATIAV5OptionsModel.ParallelImportOptionsModel.EnableParallelImport;
            Options.ParallelImportAutoCPUs = m_CATIAV5OptionsModel.ParallelImportOptionsModel.ParallelImportAutoCPUs;
            Options.ParallelImportCPUPercentage = m_CATIAV5OptionsModel.ParallelImportOptionsModel.ParallelImportCPUPercentage;
            Options.HidePMIOnLoad = m_CATIAV5OptionsModel.HidePMIOnLoad;
        }

        /// <summary>
        /// The changed model is only forwarded to the base. The full recopy runs after the base
        /// call so it follows whatever handling the base does.
        /// </summary>
        public override void UpdateOptionModel(OptionModel changedOptionModel)
        {
            base.UpdateOptionModel(changedOptionModel);
            UpdateImportExportOptions();
        }

        /// <summary>
        /// The new instance comes from the parameterless constructor, so it starts from the stored
        /// settings. What is then taken from this instance is up to the base Copy.
        /// </summary>
        public override ImportModel Copy()
        {
            return base.Copy(new CATIAV5ImportModel());
        }

        public CATIAV5ImportModel() :base (new CATIAV5Options())
        {
            m_CATIAV5OptionsModel = new SpinFire.UI.Graphics.Models.Options.Import.CATIAV5OptionsModel(
                this,
                new ApplicationSettingsWrapper(SpinFire.Common.Properties.ImportCATIAV5Settings.Default)
            );

            m_CATIAV5OptionsModel.InitializeOptions();
            base.OptionsModel = m_CATIAV5OptionsModel;

            // Must come after the field is assigned and InitializeOptions has run, because it
            // reads m_CATIAV5OptionsModel. Any earlier, it would dereference a null field or copy
            // uninitialized values.
            UpdateImportExportOptions();
        }
    }
}
