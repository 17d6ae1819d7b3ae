/*
 * Ties glTF import options to a UI option model created from the stored glTF settings. Five values
 * are copied onto Options once in the constructor and again after each UpdateOptionModel call,
 * following the base handling. Copy passes a newly constructed instance to the base.
 */
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Import;
using SpinFire.Graphics.Models.Import;

namespace SpinFire.UI.Graphics.Models.Import
{
    public class GlTFImportModel : SpinFire.Graphics.Models.Import.GlTFImportModel
    {
        private readonly SpinFire.UI.Graphics.Models.Options.Import.GlTFOptionsModel m_GlTFOptionsModel;

        /// <summary>
        /// All five targets are rewritten on each call. Solids comes from ImportSolids and Surfaces
        /// from ImportOpenShells.
        /// </summary>
        internal override void UpdateImportExportOptions()
        {
            Options.Solids = m_GlTFOptionsModel.ImportSolids;
            Options.Surfaces = m_GlTFOptionsModel.ImportOpenShells;
            Options.PreventThumbnailCreation = m_GlTFOptionsModel.PreventThumbnailCreation;
            Options.LoadSurfacesOnDemand = m_GlTFOptionsModel.LoadSurfacesOnDemand;
            Options.StaticModelEnabled = m_GlTFOptionsModel.StaticModelEnabled;
        }

        public override void UpdateOptionModel(OptionModel changedOptionModel)
        {
            base.UpdateOptionModel(changedOptionModel);
            UpdateImportExportOptions();
        }

        /// <summary>
        /// The new instance has already read the stored settings by the time the base Copy gets it.
        /// </summary>
        public override ImportModel Copy()
        {
            return base.Copy(new GlTFImportModel());
        }

        public GlTFImportModel() :base (new GlTFOptions())
        {
            m_GlTFOptionsModel = new SpinFire.UI.Graphics.Models.Options.Import.GlTFOptionsModel(
                this,
                new ApplicationSettingsWrapper(SpinFire.Common.Properties.ImportGlTFSettings.Default)
            );

            m_GlTFOptionsModel.InitializeOptions();
            base.OptionsModel = m_GlTFOptionsModel;

            // Must follow the field assignment and InitializeOptions, since it reads
            // m_GlTFOptionsModel.
            UpdateImportExportOptions();
        }
    }
}
