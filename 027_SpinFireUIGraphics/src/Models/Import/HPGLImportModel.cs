/*
 * Connects HPGL import options to a UI option model built from the stored HPGL settings. Only
 * black-and-white and line thickness reach Options: in the constructor, and again after each
 * UpdateOptionModel call once the base has run.
 */
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Import;
using SpinFire.Graphics.Models.Import;

namespace SpinFire.UI.Graphics.Models.Import
{
    public class HPGLImportModel : SpinFire.Graphics.Models.Import.HPGLImportModel
    {
        private readonly SpinFire.UI.Graphics.Models.Options.Import.HPGLOptionsModel m_HPGLOptionsModel;

        /// <summary>
        /// Both values are rewritten on every call, not just the one that changed.
        /// </summary>
        internal override void UpdateImportExportOptions()
        {
            Options.BlackAndWhite = m_HPGLOptionsModel.BlackAndWhite;
            Options.LineThickness = m_HPGLOptionsModel.LineThickness;
        }

        public override void UpdateOptionModel(OptionModel changedOptionModel)
        {
            base.UpdateOptionModel(changedOptionModel);
            UpdateImportExportOptions();
        }

        /// <summary>
        /// The copy target comes from the constructor below, so it starts from stored settings.
        /// </summary>
        public override ImportModel Copy()
        {
            return base.Copy(new HPGLImportModel());
        }

        public HPGLImportModel() :base (new HPGLOptions())
        {
            m_HPGLOptionsModel = new SpinFire.UI.Graphics.Models.Options.Import.HPGLOptionsModel(
                this,
                new ApplicationSettingsWrapper(SpinFire.Common.Properties.ImportHPGLSettings.Default)
            );

            m_HPGLOptionsModel.InitializeOptions();
            base.OptionsModel = m_HPGLOptionsModel;

            // Reads the field assigned above, so it must run last.
            UpdateImportExportOptions();
        }
    }

}
