/*
 * Keeps the CATIA V6 importer's Options in step with a UI option model backed by the stored CATIA
 * V6 settings. The constructor creates and initializes that model, hands it to the base as
 * OptionsModel and copies its values across once. UpdateOptionModel passes each change to the base
 * and then recopies. Copy builds a fresh instance through the same constructor.
 */
using System.Drawing;

using SpinFire.Common.Models;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Import;
using SpinFire.Graphics.Models.Import;

namespace SpinFire.UI.Graphics.Models.Import
{
    public class CATIAV6ImportModel : SpinFire.Graphics.Models.Import.CATIAV6ImportModel
    {
        /// <summary>
        /// Assigned only in the constructor. It is both the copy source and the base's
        /// OptionsModel, so the two refer to one object.
        /// </summary>
        private readonly SpinFire.UI.Graphics.Models.Options.Import.CATIAV6OptionsModel m_CATIAV6OptionsModel;

        /// <summary>
        /// Pushes each mapped setting from the option model to Options on every call.
        /// ImportOpenShells maps to Surfaces, and most ImportX properties map to X. Unlike the V5
        /// model, DocumentTypes is copied here, and there are no parallel-import or cache settings.
        /// </summary>
        internal override void UpdateImportExportOptions()
        {
            Options.TessellationUseCurvature = m_CATIAV6OptionsModel.TessellationUseCurvature;
            Options.AccurateTessellation = m_CATIAV6OptionsModel.AccurateTessellation;
            Options.BRepMode = m_CATIAV6OptionsModel.BRepMode;
            Options.BlackAndWhite = m_CATIAV6OptionsModel.BlackAndWhite;
            Options.ConstructionAndReferences = m_CATIAV6OptionsModel.ImportConstructionAndReferences;
            Options.ConstructionEntities = m_CATIAV6OptionsModel.ImportConstructionEntities;
            Options.DocumentTypes = m_CATIAV6OptionsModel.DocumentTypes;
            Options.HiddenEntities = m_CATIAV6OptionsModel.ImportHiddenEntities;
            Options.HiddenObjects = m_CATIAV6OptionsModel.ImportHiddenObjects;
            Options.LineThickness = m_CATIAV6OptionsModel.LineThickness;
            Options.PMI = m_CATIAV6OptionsModel.ImportPMI;
            // Rebuilds the colour as a System.Drawing.Color from A, R, G and B. A=128, R=0, G=0,
            // B=255 gives half-transparent blue.
            Options.PMIColor = Color.FromArgb(m_CATIAV6OptionsModel.PMIColor.A, m_CATIAV6OptionsModel.PMIColor.R, m_CATIAV6OptionsModel.PMIColor.G, m_CATIAV6OptionsModel.PMIColor.B);
            // A null font, a font that is not a FontModel, or a null Name all yield "Arial Unicode
            // MS"; otherwise the FontModel's Name is used.
            Options.PMIFont = (m_CATIAV6OptionsModel.PMIFont as FontModel)?.Name ?? "Arial Unicode MS";
            Options.PMIOverrideColor = m_CATIAV6OptionsModel.PMIOverrideColor;
            Options.PMIOverrideFont = m_CATIAV6OptionsModel.PMIOverrideFont;
            Options.PMIPrecision = m_CATIAV6OptionsModel.PMIPrecision;
            Options.PMIUnits = m_CATIAV6OptionsModel.PMIUnits;
            Options.RecursiveDirectorySearch = m_CATIAV6OptionsModel.RecursiveDirectorySearch;
            Options.SearchDirectories = m_CATIAV6OptionsModel.SearchDirectories;
            Options.Sew = m_CATIAV6OptionsModel.Sew;
            Options.SewingTolerance = m_CATIAV6OptionsModel.SewingTolerance;
            Options.Solids = m_CATIAV6OptionsModel.ImportSolids;
            Options.Surfaces = m_CATIAV6OptionsModel.ImportOpenShells;
            Options.TessellationAngleTolerance = m_CATIAV6OptionsModel.TessellationAngleTolerance;
            Options.TessellationChordHeightLimit = m_CATIAV6OptionsModel.TessellationChordHeightLimit;
            Options.TessellationChordHeightRatio = m_CATIAV6OptionsModel.TessellationChordHeightRatio;
            Options.TessellationChordLimitType = m_CATIAV6OptionsModel.TessellationChordLimitType;
            Options.TessellationLevel = m_CATIAV6OptionsModel.TessellationLevel;
            Options.TessellationMaximumStitchLength = m_CATIAV6OptionsModel.TessellationMaximumStitchLength;
            Options.TessellationGridAligned = m_CATIAV6OptionsModel.TessellationGridAligned;
            Options.Wireframes = m_CATIAV6OptionsModel.ImportWireframes;
            Options.PreventThumbnailCreation = m_CATIAV6OptionsModel.PreventThumbnailCreation;
            Options.LoadSurfacesOnDemand = m_CATIAV6OptionsModel.LoadSurfacesOnDemand;
            Options.StaticModelEnabled = m_CATIAV6OptionsModel.StaticModelEnabled;
            Options.FrontFacingPMI = m_CATIAV6OptionsModel.FrontFacingPMI;
            Options.FrontRenderedPMI = m_CATIAV6OptionsModel.FrontRenderedPMI;
            Options.HidePMIOnLoad = m_CATIAV6OptionsModel.HidePMIOnLoad;
        }

        /// <summary>
        /// The base sees the change first. The recopy then brings Options up to date with the
        /// model.
        /// </summary>
        public override void UpdateOptionModel(OptionModel changedOptionModel)
        {
            base.UpdateOptionModel(changedOptionModel);
            UpdateImportExportOptions();
        }

        public override ImportModel Copy()
        {
            // The base Copy receives a freshly constructed instance that has already loaded the
            // stored settings.
            return base.Copy(new CATIAV6ImportModel());
        }

        public CATIAV6ImportModel() :base (new CATIAV6Options())
        {
            m_CATIAV6OptionsModel = new SpinFire.UI.Graphics.Models.Options.Import.CATIAV6OptionsModel(
                this,
                new ApplicationSettingsWrapper(SpinFire.Common.Properties.ImportCATIAV6Settings.Default)
            );

            m_CATIAV6OptionsModel.InitializeOptions();
            base.OptionsModel = m_CATIAV6OptionsModel;

            // Depends on the field set and initialized just above. Moving it before them would
            // read a null reference.
            UpdateImportExportOptions();
        }
    }
}
