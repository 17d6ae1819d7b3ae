/*
 * Copies the ACIS import settings from an options model, which is backed by stored application
 * settings, onto the importer's Options object. The constructor builds and initializes that
 * options model, installs it as OptionsModel, and then pushes its values once. After that, each
 * UpdateOptionModel call lets the base class handle the change and then pushes every value again.
 * RandomColors reads and writes the options model directly, so Options.RandomColors only catches
 * up at the next push.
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
    public class ACISImportModel : SpinFire.Graphics.Models.Import.ACISImportModel
    {
        /// <summary>
        /// This is the only source that UpdateImportExportOptions reads from, and it is also the
        /// object installed as OptionsModel.
        /// </summary>
        private readonly ACISOptionsModel aCISOptionsModel;

        public override bool RandomColors
        {
            get => aCISOptionsModel.RandomColors;
            set => aCISOptionsModel.RandomColors = value;
        }

        /// <summary>
        /// Overwrites every mapped option with the options model's current value on each call, with
        /// no change tracking, so repeated calls give the same result. Some names differ between
        /// the two sides: ImportSolids goes to Solids, ImportOpenShells to Surfaces, and
        /// ImportConstructionAndReferences to ConstructionAndReferences.
        /// </summary>
        internal override void UpdateImportExportOptions()
        {
            Options.TessellationUseCurvature = aCISOptionsModel.TessellationUseCurvature;

            Options.AccurateTessellation = aCISOptionsModel.AccurateTessellation;

            Options.BRepMode = aCISOptionsModel.BRepMode;

            Options.ConstructionAndReferences = aCISOptionsModel.ImportConstructionAndReferences;

            Options.RandomColors = aCISOptionsModel.RandomColors;

            Options.Sew = aCISOptionsModel.Sew;

            Options.SewingTolerance = aCISOptionsModel.SewingTolerance;

            Options.Solids = aCISOptionsModel.ImportSolids;

            Options.Surfaces = aCISOptionsModel.ImportOpenShells;

            Options.TessellationAngleTolerance = aCISOptionsModel.TessellationAngleTolerance;

            Options.TessellationChordHeightLimit = aCISOptionsModel.TessellationChordHeightLimit;

            Options.TessellationChordHeightRatio = aCISOptionsModel.TessellationChordHeightRatio;

            Options.TessellationChordLimitType = aCISOptionsModel.TessellationChordLimitType;

            Options.TessellationLevel = aCISOptionsModel.TessellationLevel;

            Options.TessellationMaximumStitchLength = aCISOptionsModel.TessellationMaximumStitchLength;

            Options.TessellationGridAligned = aCISOptionsModel.TessellationGridAligned;

            Options.PreventThumbnailCreation = aCISOptionsModel.PreventThumbnailCreation;

            Options.LoadSurfacesOnDemand = aCISOptionsModel.LoadSurfacesOnDemand;

            Options.StaticModelEnabled = aCISOptionsModel.StaticModelEnabled;
        }

        public override void UpdateOptionModel(OptionModel changedOptionModel)
        {
            // The base class handles the change first, so the push below reads values it may have
            // updated.
            base.UpdateOptionModel(changedOptionModel);

            UpdateImportExportOptions();
        }

        public override ImportModel Copy()
        {
            // The new instance has already read the stored settings in its own constructor before
            // it is handed to the base Copy overload.
            return Copy(new ACISImportModel());
        }

        public ACISImportModel() 
            : base(new ACISOptions())
        {
            // The options model must exist and be initialized before UpdateImportExportOptions
            // runs, because that method reads every value from it.
            aCISOptionsModel = new ACISOptionsModel(this, new ApplicationSettingsWrapper(ImportACISSettings.Default));

            aCISOptionsModel.InitializeOptions();

            OptionsModel = aCISOptionsModel;

            UpdateImportExportOptions();
        }
    }
}
