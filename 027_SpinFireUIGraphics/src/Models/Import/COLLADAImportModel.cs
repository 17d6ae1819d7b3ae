/*
 * Maps the COLLADA import option model, built from the stored COLLADA settings, onto the
 * importer's Options. Five values are copied: in the constructor, and after every
 * UpdateOptionModel call once the base has handled the change. Copy starts from a new instance
 * made by the same constructor.
 */
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Import;
using SpinFire.Graphics.Models.Import;

namespace SpinFire.UI.Graphics.Models.Import
{
    public class COLLADAImportModel : SpinFire.Graphics.Models.Import.COLLADAImportModel
    {
        private readonly SpinFire.UI.Graphics.Models.Options.Import.COLLADAOptionsModel m_COLLADAOptionsModel;

        /// <summary>
        /// ImportSolids feeds Solids and ImportOpenShells feeds Surfaces. The other three keep
        /// their names. Each call rewrites all five.
        /// </summary>
        internal override void UpdateImportExportOptions()
        {
            Options.Solids = m_COLLADAOptionsModel.ImportSolids;
            Options.Surfaces = m_COLLADAOptionsModel.ImportOpenShells;
            Options.PreventThumbnailCreation = m_COLLADAOptionsModel.PreventThumbnailCreation;
            Options.LoadSurfacesOnDemand = m_COLLADAOptionsModel.LoadSurfacesOnDemand;
            Options.StaticModelEnabled = m_COLLADAOptionsModel.StaticModelEnabled;
        }

        public override void UpdateOptionModel(OptionModel changedOptionModel)
        {
            base.UpdateOptionModel(changedOptionModel);
            UpdateImportExportOptions();
        }

        /// <summary>
        /// The fresh instance has already loaded the stored settings before the base Copy sees it.
        /// </summary>
        public override ImportModel Copy()
        {
            return base.Copy(new COLLADAImportModel());
        }

        public COLLADAImportModel() :base (new COLLADAOptions())
        {
            m_COLLADAOptionsModel = new SpinFire.UI.Graphics.Models.Options.Import.COLLADAOptionsModel(
                this,
                new ApplicationSettingsWrapper(SpinFire.Common.Properties.ImportCOLLADASettings.Default)
            );

            m_COLLADAOptionsModel.InitializeOptions();
            base.OptionsModel = m_COLLADAOptionsModel;

            // Reads m_COLLADAOptionsModel, so it must follow the assignment and InitializeOptions.
            UpdateImportExportOptions();
        }
    }
}
