/*
 * Keeps the FBX importer's Options aligned with a UI option model backed by the stored FBX
 * settings. The constructor sets up the model, registers it with the base and copies five values
 * across. UpdateOptionModel defers to the base and then repeats that copy. Copy builds a new
 * instance the same way.
 */
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Import;
using SpinFire.Graphics.Models.Import;

namespace SpinFire.UI.Graphics.Models.Import
{
    public class FBXImportModel : SpinFire.Graphics.Models.Import.FBXImportModel
    {
        private readonly SpinFire.UI.Graphics.Models.Options.Import.FBXOptionsModel m_FBXOptionsModel;

        /// <summary>
        /// Every call copies the same five values. ImportOpenShells is the source for Surfaces and
        /// ImportSolids for Solids.
        /// </summary>
        internal override void UpdateImportExportOptions()
        {
            Options.Solids = m_FBXOptionsModel.ImportSolids;
            Options.Surfaces = m_FBXOptionsModel.ImportOpenShells;
            Options.PreventThumbnailCreation = m_FBXOptionsModel.PreventThumbnailCreation;
            Options.LoadSurfacesOnDemand = m_FBXOptionsModel.LoadSurfacesOnDemand;
            Options.StaticModelEnabled = m_FBXOptionsModel.StaticModelEnabled;
        }

        public override void UpdateOptionModel(OptionModel changedOptionModel)
        {
            base.UpdateOptionModel(changedOptionModel);
            UpdateImportExportOptions();
        }

        /// <summary>
        /// The target is made by the parameterless constructor, so it starts from stored settings.
        /// </summary>
        public override ImportModel Copy()
        {
            return base.Copy(new FBXImportModel());
        }

        public FBXImportModel() :base (new FBXOptions())
        {
            m_FBXOptionsModel = new SpinFire.UI.Graphics.Models.Options.Import.FBXOptionsModel(
                this,
                new ApplicationSettingsWrapper(SpinFire.Common.Properties.ImportFBXSettings.Default)
            );

            m_FBXOptionsModel.InitializeOptions();
            base.OptionsModel = m_FBXOptionsModel;

            // Depends on the field assigned above, so it has to stay last.
            UpdateImportExportOptions();
        }
    }
}
