/*
 * Maps IGES import settings from a UI option model, built over the stored IGES settings, onto the
 * importer's Options. The constructor initializes the model, makes it the base OptionsModel and
 * performs the first copy. After each UpdateOptionModel call the base runs first and the full set
 * is recopied. Copy passes the base a new instance made by the same constructor.
 */
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Import;
using SpinFire.Graphics.Models.Import;

namespace SpinFire.UI.Graphics.Models.Import
{
    public class IGESImportModel : SpinFire.Graphics.Models.Import.IGESImportModel
    {
        private readonly SpinFire.UI.Graphics.Models.Options.Import.IGESOptionsModel m_IGESOptionsModel;

        /// <summary>
        /// Rewrites every mapped property on each call. It covers tessellation, sewing, document
        /// types, construction and hidden-entity flags, but no PMI settings. ImportOpenShells feeds
        /// Surfaces.
        /// </summary>
        internal override void UpdateImportExportOptions()
        {
            Options.TessellationUseCurvature = m_IGESOptionsModel.TessellationUseCurvature;
            Options.AccurateTessellation = m_IGESOptionsModel.AccurateTessellation;
            Options.BRepMode = m_IGESOptionsModel.BRepMode;
            Options.BlackAndWhite = m_IGESOptionsModel.BlackAndWhite;
            Options.ConstructionAndReferences = m_IGESOptionsModel.ImportConstructionAndReferences;
            Options.ConstructionEntities = m_IGESOptionsModel.ImportConstructionEntities;
            Options.DocumentTypes = m_IGESOptionsModel.DocumentTypes;
            Options.HiddenEntities = m_IGESOptionsModel.ImportHiddenEntities;
            Options.HiddenObjects = m_IGESOptionsModel.ImportHiddenObjects;
            Options.LineThickness = m_IGESOptionsModel.LineThickness;
            Options.Sew = m_IGESOptionsModel.Sew;
            Options.SewingTolerance = m_IGESOptionsModel.SewingTolerance;
            Options.Solids = m_IGESOptionsModel.ImportSolids;
            Options.Surfaces = m_IGESOptionsModel.ImportOpenShells;
            Options.TessellationAngleTolerance = m_IGESOptionsModel.TessellationAngleTolerance;
            Options.TessellationChordHeightLimit = m_IGESOptionsModel.TessellationChordHeightLimit;
            Options.TessellationChordHeightRatio = m_IGESOptionsModel.TessellationChordHeightRatio;
            Options.TessellationChordLimitType = m_IGESOptionsModel.TessellationChordLimitType;
            Options.TessellationLevel = m_IGESOptionsModel.TessellationLevel;
            Options.TessellationMaximumStitchLength = m_IGESOptionsModel.TessellationMaximumStitchLength;
            Options.TessellationGridAligned = m_IGESOptionsModel.TessellationGridAligned;
            Options.Wireframes = m_IGESOptionsModel.ImportWireframes;
            Options.PreventThumbnailCreation = m_IGESOptionsModel.PreventThumbnailCreation;
            Options.LoadSurfacesOnDemand = m_IGESOptionsModel.LoadSurfacesOnDemand;
            Options.StaticModelEnabled = m_IGESOptionsModel.StaticModelEnabled;
        }

        /// <summary>
        /// The changed model goes only to the base. The following recopy keeps Options matching the
        /// model.
        /// </summary>
        public override void UpdateOptionModel(OptionModel changedOptionModel)
        {
            base.UpdateOptionModel(changedOptionModel);
            UpdateImportExportOptions();
        }

        public override ImportModel Copy()
        {
            // The new instance loads stored settings in its constructor before the base Copy sees
            // it.
            return base.Copy(new IGESImportModel());
        }

        public IGESImportModel() :base (new IGESOptions())
        {
            m_IGESOptionsModel = new SpinFire.UI.Graphics.Models.Options.Import.IGESOptionsModel(
                this,
                new ApplicationSettingsWrapper(SpinFire.Common.Properties.ImportIGESSettings.Default)
            );

            m_IGESOptionsModel.InitializeOptions();
            base.OptionsModel = m_IGESOptionsModel;

            // Depends on m_IGESOptionsModel being assigned and initialized above; calling it
            // earlier would hit a null field.
            UpdateImportExportOptions();
        }
    }

}
