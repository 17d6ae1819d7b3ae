/*
 * Keeps the CATIA V4 importer's Options in step with an options model backed by stored CATIA V4
 * settings. Besides geometry and tessellation values, it carries PMI display settings, attributes,
 * configuration, logical-name settings and directory-search settings. The constructor builds and
 * initializes the options model, installs it as OptionsModel, and pushes every value once.
 * UpdateOptionModel repeats the push after the base class handles a change.
 */
using Caliburn.Micro;
using SpinFire.Common.Models;
using SpinFire.Common.Properties;
using SpinFire.Graphics;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Import;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Import;
using SpinFire.IO.Options.Visualization;
using SpinFire.UI.Graphics.Models.Options.Import;

namespace SpinFire.UI.Graphics.Models.Import
{
    public class CATIAV4ImportModel : SpinFire.Graphics.Models.Import.CATIAV4ImportModel
    {
        private readonly CATIAV4OptionsModel cativ4OptionsModel;

        /// <summary>
        /// Copies every mapped value on each call, with no change tracking. Several names carry an
        /// Import prefix on the options-model side, for example ImportActiveFilter goes to
        /// ActiveFilter, ImportPMI to PMI, and ImportOpenShells to Surfaces.
        /// </summary>
        internal override void UpdateImportExportOptions()
        {
            Options.TessellationUseCurvature = cativ4OptionsModel.TessellationUseCurvature;

            Options.AccurateTessellation = cativ4OptionsModel.AccurateTessellation;

            Options.ActiveFilter = cativ4OptionsModel.ImportActiveFilter;

            Options.Attributes = cativ4OptionsModel.ImportAttributes;

            Options.BRepMode = cativ4OptionsModel.BRepMode;

            Options.BlackAndWhite = cativ4OptionsModel.BlackAndWhite;

            Options.Configuration = cativ4OptionsModel.Configuration;

            Options.ConstructionAndReferences = cativ4OptionsModel.ImportConstructionAndReferences;

            Options.ConstructionEntities = cativ4OptionsModel.ImportConstructionEntities;

            Options.DocumentTypes = cativ4OptionsModel.DocumentTypes;

            Options.HiddenEntities = cativ4OptionsModel.ImportHiddenEntities;

            Options.HiddenObjects = cativ4OptionsModel.ImportHiddenObjects;

            Options.LineThickness = cativ4OptionsModel.LineThickness;

            // The logical-name values here and the directory values that follow are copied as they
            // stand; nothing is checked or normalized at this point.
            Options.LogicalNameForRootDirectory = cativ4OptionsModel.LogicalNameForRootDirectory;

            Options.LogicalNameSearching = cativ4OptionsModel.LogicalNameSearching;

            Options.PMI = cativ4OptionsModel.ImportPMI;

            // The colour is rebuilt channel by channel into a System.Drawing.Color. For example,
            // A=255, R=0, G=128, B=255 gives that same opaque colour on the importer side.
            Options.PMIColor = System.Drawing.Color.FromArgb(cativ4OptionsModel.PMIColor.A, cativ4OptionsModel.PMIColor.R, cativ4OptionsModel.PMIColor.G, cativ4OptionsModel.PMIColor.B);

            // Only a FontModel supplies a name. A null font, a font of any other type, or a
            // FontModel whose Name is null all fall back to "Arial Unicode MS".
            Options.PMIFont = (cativ4OptionsModel.PMIFont as FontModel)?.Name ?? "Arial Unicode MS";

            // The override flags are copied on their own, separate from the colour and font values
            // above.
            Options.PMIOverrideColor = cativ4OptionsModel.PMIOverrideColor;

            Options.PMIOverrideFont = cativ4OptionsModel.PMIOverrideFont;

            Options.PMIPrecision = cativ4OptionsModel.PMIPrecision;

            Options.PMIUnits = cativ4OptionsModel.PMIUnits;

            Options.RecursiveDirectorySearch = cativ4OptionsModel.RecursiveDirectorySearch;

            Options.SearchDirectories = cativ4OptionsModel.SearchDirectories;

            Options.Sew = cativ4OptionsModel.Sew;

            Options.SewingTolerance = cativ4OptionsModel.SewingTolerance;

            Options.Solids = cativ4OptionsModel.ImportSolids;

            Options.Surfaces = cativ4OptionsModel.ImportOpenShells;

            Options.TessellationAngleTolerance = cativ4OptionsModel.TessellationAngleTolerance;

            Options.TessellationChordHeightLimit = cativ4OptionsModel.TessellationChordHeightLimit;

            Options.TessellationChordHeightRatio = cativ4OptionsModel.TessellationChordHeightRatio;

            Options.TessellationChordLimitType = cativ4OptionsModel.TessellationChordLimitType;

            Options.TessellationLevel = cativ4OptionsModel.TessellationLevel;

            Options.TessellationMaximumStitchLength = cativ4OptionsModel.TessellationMaximumStitchLength;

            Options.TessellationGridAligned = cativ4OptionsModel.TessellationGridAligned;

            Options.Wireframes = cativ4OptionsModel.ImportWireframes;

            Options.PreventThumbnailCreation = cativ4OptionsModel.PreventThumbnailCreation;

            Options.LoadSurfacesOnDemand = cativ4OptionsModel.LoadSurfacesOnDemand;

            Options.StaticModelEnabled = cativ4OptionsModel.StaticModelEnabled;

            Options.FrontFacingPMI = cativ4OptionsModel.FrontFacingPMI;

            Options.FrontRenderedPMI = cativ4OptionsModel.FrontRenderedPMI;

            Options.HidePMIOnLoad = cativ4OptionsModel.HidePMIOnLoad;
        }

        public override void UpdateOptionModel(OptionModel changedOptionModel)
        {
            // The base class handles the change first, and then every option is pushed again.
            base.UpdateOptionModel(changedOptionModel);

            UpdateImportExportOptions();
        }

        public override ImportModel Copy()
        {
            // Passes a freshly built instance, which has already loaded the stored settings, to
            // the base Copy overload.
            return Copy(new CATIAV4ImportModel());
        }

        public CATIAV4ImportModel() 
            : base(new CATIAV4Options())
        {
            // The options model must be created and initialized before UpdateImportExportOptions
            // runs, because that method reads from it.
            cativ4OptionsModel = new CATIAV4OptionsModel(this, new ApplicationSettingsWrapper(ImportCATIAV4Settings.Default));

            cativ4OptionsModel.InitializeOptions();

            OptionsModel = cativ4OptionsModel;

            UpdateImportExportOptions();
        }
    }
}
