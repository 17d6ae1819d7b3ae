/*
 * Keeps the IFC importer's Options in step with a UI option model backed by the stored IFC
 * settings. The constructor creates and registers that model and copies its values once.
 * UpdateOptionModel passes the change to the base and then repeats the copy. Copy builds a fresh
 * instance through the same constructor.
 */
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Import;
using SpinFire.Graphics.Models.Import;

namespace SpinFire.UI.Graphics.Models.Import
{
    public class IFCImportModel : SpinFire.Graphics.Models.Import.IFCImportModel
    {
        private readonly SpinFire.UI.Graphics.Models.Options.Import.IFCOptionsModel m_IFCOptionsModel;

        /// <summary>
        /// Eleven values are rewritten on each call. Edges, FaceOptimization and Metadata keep
        /// their names, while ImportOpenShells feeds Surfaces and ImportAttributes feeds
        /// Attributes.
        /// </summary>
        internal override void UpdateImportExportOptions()
        {
            Options.Attributes = m_IFCOptionsModel.ImportAttributes;
            Options.Edges = m_IFCOptionsModel.Edges;
            Options.FaceOptimization = m_IFCOptionsModel.FaceOptimization;
            Options.HiddenObjects = m_IFCOptionsModel.ImportHiddenObjects;
            Options.Metadata = m_IFCOptionsModel.Metadata;
            Options.Solids = m_IFCOptionsModel.ImportSolids;
            Options.Surfaces = m_IFCOptionsModel.ImportOpenShells;
            Options.Wireframes = m_IFCOptionsModel.ImportWireframes;
            Options.PreventThumbnailCreation = m_IFCOptionsModel.PreventThumbnailCreation;
            Options.LoadSurfacesOnDemand = m_IFCOptionsModel.LoadSurfacesOnDemand;
            Options.StaticModelEnabled = m_IFCOptionsModel.StaticModelEnabled;
        }

        public override void UpdateOptionModel(OptionModel changedOptionModel)
        {
            base.UpdateOptionModel(changedOptionModel);
            UpdateImportExportOptions();
        }

        /// <summary>
        /// The new instance starts from the stored settings before the base Copy handles it.
        /// </summary>
        public override ImportModel Copy()
        {
            return base.Copy(new IFCImportModel());
        }

        public IFCImportModel() :base (new IFCOptions())
        {
            m_IFCOptionsModel = new SpinFire.UI.Graphics.Models.Options.Import.IFCOptionsModel(
                this,
                new ApplicationSettingsWrapper(SpinFire.Common.Properties.ImportIFCSettings.Default)
            );

            m_IFCOptionsModel.InitializeOptions();
            base.OptionsModel = m_IFCOptionsModel;

            // Reads m_IFCOptionsModel, so it must follow its assignment and initialization.
            UpdateImportExportOptions();
        }
    }
}
