/*
 * Links the I-DEAS import settings in the UI to the options object the importer uses. The
 * constructor builds an option model over the stored settings, initializes it, registers it as the
 * base option model and copies its values onto Options. Each UpdateOptionModel call hands the
 * change to the base and then recopies everything. Copy starts from a new instance made by the
 * same constructor.
 */
using System.Drawing;

using SpinFire.Common.Models;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Import;
using SpinFire.Graphics.Models.Import;

namespace SpinFire.UI.Graphics.Models.Import
{
    public class IDEASImportModel : SpinFire.Graphics.Models.Import.IDEASImportModel
    {
        /// <summary>
        /// Assigned once in the constructor. The same object is read by UpdateImportExportOptions
        /// and held by the base as OptionsModel.
        /// </summary>
        private readonly SpinFire.UI.Graphics.Models.Options.Import.IDEASOptionsModel m_IDEASOptionsModel;

        /// <summary>
        /// Rewrites each mapped property on every call. Configuration is copied here along with
        /// attributes, PMI, tessellation and sewing settings. ImportOpenShells feeds Surfaces.
        /// </summary>
        internal override void UpdateImportExportOptions()
        {
            Options.TessellationUseCurvature = m_IDEASOptionsModel.TessellationUseCurvature;
            Options.AccurateTessellation = m_IDEASOptionsModel.AccurateTessellation;
            Options.Attributes = m_IDEASOptionsModel.ImportAttributes;
            Options.BRepMode = m_IDEASOptionsModel.BRepMode;
            Options.Configuration = m_IDEASOptionsModel.Configuration;
            Options.HiddenObjects = m_IDEASOptionsModel.ImportHiddenObjects;
            Options.PMI = m_IDEASOptionsModel.ImportPMI;
            // Builds a System.Drawing.Color from the four channels. A=255, R=0, G=128, B=0 gives
            // opaque dark green.
            Options.PMIColor = Color.FromArgb(m_IDEASOptionsModel.PMIColor.A, m_IDEASOptionsModel.PMIColor.R, m_IDEASOptionsModel.PMIColor.G, m_IDEASOptionsModel.PMIColor.B);
            // "Arial Unicode MS" is used when PMIFont is null, is not a FontModel, or has no Name.
            Options.PMIFont = (m_IDEASOptionsModel.PMIFont as FontModel)?.Name ?? "Arial Unicode MS";
            Options.PMIOverrideColor = m_IDEASOptionsModel.PMIOverrideColor;
            Options.PMIOverrideFont = m_IDEASOptionsModel.PMIOverrideFont;
            Options.PMIPrecision = m_IDEASOptionsModel.PMIPrecision;
            Options.PMIUnits = m_IDEASOptionsModel.PMIUnits;
            Options.RecursiveDirectorySearch = m_IDEASOptionsModel.RecursiveDirectorySearch;
            Options.SearchDirectories = m_IDEASOptionsModel.SearchDirectories;
            Options.Sew = m_IDEASOptionsModel.Sew;
            Options.SewingTolerance = m_IDEASOptionsModel.SewingTolerance;
            Options.Solids = m_IDEASOptionsModel.ImportSolids;
            Options.Surfaces = m_IDEASOptionsModel.ImportOpenShells;
            Options.TessellationAngleTolerance = m_IDEASOptionsModel.TessellationAngleTolerance;
            Options.TessellationChordHeightLimit = m_IDEASOptionsModel.TessellationChordHeightLimit;
            Options.TessellationChordHeightRatio = m_IDEASOptionsModel.TessellationChordHeightRatio;
            Options.TessellationChordLimitType = m_IDEASOptionsModel.TessellationChordLimitType;
            Options.TessellationLevel = m_IDEASOptionsModel.TessellationLevel;
            Options.TessellationMaximumStitchLength = m_IDEASOptionsModel.TessellationMaximumStitchLength;
            Options.TessellationGridAligned = m_IDEASOptionsModel.TessellationGridAligned;
            Options.Wireframes = m_IDEASOptionsModel.ImportWireframes;
            Options.PreventThumbnailCreation = m_IDEASOptionsModel.PreventThumbnailCreation;
            Options.LoadSurfacesOnDemand = m_IDEASOptionsModel.LoadSurfacesOnDemand;
            Options.StaticModelEnabled = m_IDEASOptionsModel.StaticModelEnabled;
            Options.FrontFacingPMI = m_IDEASOptionsModel.FrontFacingPMI;
            Options.FrontRenderedPMI = m_IDEASOptionsModel.FrontRenderedPMI;
            Options.HidePMIOnLoad = m_IDEASOptionsModel.HidePMIOnLoad;
        }

        /// <summary>
        /// The base handles the changed model first. The recopy then refreshes Options from the
        /// model.
        /// </summary>
        public override void UpdateOptionModel(OptionModel changedOptionModel)
        {
            base.UpdateOptionModel(changedOptionModel);
            UpdateImportExportOptions();
        }

        /// <summary>
        /// The parameterless constructor loads stored settings into the new instance before the
        /// base Copy runs.
        /// </summary>
        public override ImportModel Copy()
        {
            return base.Copy(new IDEASImportModel());
        }

        public IDEASImportModel() :base (new IDEASOptions())
        {
            m_IDEASOptionsModel = new SpinFire.UI.Graphics.Models.Options.Import.IDEASOptionsModel(
                this,
                new ApplicationSettingsWrapper(SpinFire.Common.Properties.ImportIdeasSettings.Default)
            );

            m_IDEASOptionsModel.InitializeOptions();
            base.OptionsModel = m_IDEASOptionsModel;

            // Has to come after the field and InitializeOptions, since it reads
            // m_IDEASOptionsModel.
            UpdateImportExportOptions();
        }
    }
}
