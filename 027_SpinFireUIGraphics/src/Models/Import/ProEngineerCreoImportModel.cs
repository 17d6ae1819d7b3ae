/*
 * Binds the graphics-layer Pro/ENGINEER and Creo import model to a UI options model backed by the
 * stored settings for that format. During construction the options model is created, initialized
 * and exposed through OptionsModel, and then its values are transferred into Options. Each call to
 * UpdateOptionModel lets the base class react to the changed model and then repeats that transfer,
 * so Options tracks the UI. Copy gives the base class a new instance that has already been through
 * the same constructor sequence.
 */
using System.Drawing;
using SpinFire.Common.Models;
using SpinFire.Graphics.Models;
using SpinFire.IO.Options.Import;
using SpinFire.UI.Graphics.Models.Options.Import;
using ImportModel = SpinFire.Graphics.Models.Import.ImportModel;

namespace SpinFire.UI.Graphics.Models.Import
{
    public class ProEngineerCreoImportModel : SpinFire.Graphics.Models.Import.ProEngineerCreoImportModel
    {
        /// <summary>
        /// Set only in the constructor. It is the single source that UpdateImportExportOptions
        /// reads from, so it must be assigned before that method first runs.
        /// </summary>
        private readonly ProEngineerCreoOptionsModel _optionsModel;

        /// <summary>
        /// Overwrites Options property by property from the options model. This is the widest
        /// mapping in this group, covering attributes, family tables, exploded and home views,
        /// skeletons, missing-component handling and PMI as well as tessellation and sewing.
        /// </summary>
        internal override void UpdateImportExportOptions()
        {
            Options.TessellationUseCurvature = _optionsModel.TessellationUseCurvature;
            Options.AccurateTessellation = _optionsModel.AccurateTessellation;
            Options.Attributes = _optionsModel.ImportAttributes;
            Options.BRepMode = _optionsModel.BRepMode;
            Options.BlackAndWhite = _optionsModel.BlackAndWhite;
            Options.CheckForMissingParts = _optionsModel.CheckForMissingParts;
            // The options model exposes both an on/off flag and a separate mode for construction
            // entities. Only the flag carries the Import prefix, which is dropped here.
            Options.ConstructionEntities = _optionsModel.ImportConstructionEntities;
            Options.ConstructionEntitiesMode = _optionsModel.ConstructionEntitiesMode;
            Options.Datum = _optionsModel.Datum;
            Options.DimensionTolerance = _optionsModel.DimensionTolerance;
            Options.ExplodedViews = _optionsModel.ExplodedViews;
            Options.FamilyTableSource = _optionsModel.FamilyTableSource;
            Options.FeatureTrees = _optionsModel.ImportFeatureTrees;
            // Hidden entities and hidden objects are two separate switches and are copied
            // separately.
            Options.HiddenEntities = _optionsModel.ImportHiddenEntities;
            Options.HiddenObjects = _optionsModel.ImportHiddenObjects;
            Options.HomeView = _optionsModel.HomeView;
            Options.LineThickness = _optionsModel.LineThickness;
            Options.MissingBoolean = _optionsModel.MissingBoolean;
            Options.MissingFlexibleComponent = _optionsModel.MissingFlexibleComponent;
            Options.PMI = _optionsModel.ImportPMI;
            // Packs the options model's color channels into a System.Drawing.Color. A 128, R 255,
            // G 0, B 0 gives a half-transparent red.
            Options.PMIColor =
                Color.FromArgb(_optionsModel.PMIColor.A, _optionsModel.PMIColor.R, _optionsModel.PMIColor.G,
                    _optionsModel.PMIColor.B);
            // The pattern match yields null when PMIFont is missing or is not a FontModel, and ??
            // then supplies Arial Unicode MS, which also covers a null Name.
            Options.PMIFont = (_optionsModel.PMIFont as FontModel)?.Name ?? "Arial Unicode MS";
            Options.PMIOverrideColor = _optionsModel.PMIOverrideColor;
            Options.PMIOverrideFont = _optionsModel.PMIOverrideFont;
            Options.PMIPrecision = _optionsModel.PMIPrecision;
            Options.PMIUnits = _optionsModel.PMIUnits;
            Options.RandomColors = _optionsModel.RandomColors;
            Options.RecursiveDirectorySearch = _optionsModel.RecursiveDirectorySearch;
            Options.SearchDirectories = _optionsModel.SearchDirectories;
            Options.SessionColor = _optionsModel.SessionColor;
            Options.Sew = _optionsModel.Sew;
            Options.SewingTolerance = _optionsModel.SewingTolerance;
            Options.Skeletons = _optionsModel.Skeletons;
            Options.Solids = _optionsModel.ImportSolids;
            Options.SubpartPMI = _optionsModel.SubpartPMI;
            // Open shells in the UI model become Surfaces in the importer options.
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

        public override void UpdateOptionModel(SpinFire.Graphics.Models.Options.OptionModel changedOptionModel)
        {
            // Calling the base first and then copying means that Options reflects the option
            // model's state after the base class has processed the change.
            base.UpdateOptionModel(changedOptionModel);
            UpdateImportExportOptions();
        }

        public override ImportModel Copy()
        {
            // The parameterless constructor builds and fills a separate options model for the copy
            // before base.Copy works on it.
            return base.Copy(new ProEngineerCreoImportModel());
        }

        #region Constructor
        public ProEngineerCreoImportModel()
            : base(new ProEngineerCreoOptions())
        {
            // The default Pro/ENGINEER and Creo import settings instance is wrapped as the backing
            // store, and this import model is passed in alongside it.
            _optionsModel = new ProEngineerCreoOptionsModel(this, new ApplicationSettingsWrapper(Common.Properties.ImportProEngineerCreoSettings.Default));
            _optionsModel.InitializeOptions();
            OptionsModel = _optionsModel;
            // Placed last because the copy dereferences _optionsModel and should see the values
            // set by InitializeOptions.
            UpdateImportExportOptions();
        }
        #endregion
    }
}
