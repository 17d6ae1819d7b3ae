/*
 * Connects CGM import options to a UI option model built from the stored CGM settings. Only
 * black-and-white and line thickness are copied onto Options: first in the constructor, and again
 * after each UpdateOptionModel call.
 */
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Import;
using SpinFire.Graphics.Models.Import;

namespace SpinFire.UI.Graphics.Models.Import
{
    public class CGMImportModel : SpinFire.Graphics.Models.Import.CGMImportModel
    {
        private readonly SpinFire.UI.Graphics.Models.Options.Import.CGMOptionsModel m_CGMOptionsModel;

        /// <summary>
        /// Both values are rewritten on every call, whichever one changed.
        /// </summary>
        internal override void UpdateImportExportOptions()
        {
            Options.BlackAndWhite = m_CGMOptionsModel.BlackAndWhite;
            Options.LineThickness = m_CGMOptionsModel.LineThickness;
        }

        public override void UpdateOptionModel(OptionModel changedOptionModel)
        {
            base.UpdateOptionModel(changedOptionModel);
            UpdateImportExportOptions();
        }

        /// <summary>
        /// Builds the copy target through the constructor below, so it starts from stored settings.
        /// </summary>
        public override ImportModel Copy()
        {
            return base.Copy(new CGMImportModel());
        }

        public CGMImportModel() :base (new CGMOptions())
        {
            m_CGMOptionsModel = new SpinFire.UI.Graphics.Models.Options.Import.CGMOptionsModel(
                this,
                new ApplicationSettingsWrapper(SpinFire.Common.Properties.ImportCGMSettings.Default)
            );

            m_CGMOptionsModel.InitializeOptions();
            base.OptionsModel = m_CGMOptionsModel;

            // Runs last because it reads the field assigned above.
            UpdateImportExportOptions();
        }
    }

}
