using SpinFire.Common.Interfaces;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Import;
using SpinFire.UI.Graphics.Models.Import;
using System.Collections.Generic;

namespace SpinFire.UI.Graphics.Models.Options.Import
{
    /// <summary>A class of <see cref="OptionModel"/> related to importing 'AutoCAD' files.</summary>
    public class AutoCADOptionsModel : ImportOptionsModel
    {
        private BoolOptionModel m_blackAndWhiteOptionModel;
        private DocumentTypesOptionModel m_documentTypesOptionModel;
        private AutoCADRenderModelTypeOptionModel m_renderModelTypeOption;
        private FolderPathOptionModel m_fontDirectoriesOptionModel;
        private AutoCADDefaultUnitsOptionModel m_defaultUnitsOptionModel;
        private AutoCADModelLayoutToPaperSpaceViewTypeOptionModel m_modelLayoutToPaperSpaceViewTypeOptionModel;
        private BoolOptionModel m_importWireframesOptionModel;
        private BoolOptionModel m_importHiddenObjectsOptionModel;
        private BoolOptionModel m_preventThumbnailCreationOptionModel;
        private BoolOptionModel m_lineThicknessOptionModel;

        #region Public Properties
        /// <summary>Convert all colors to grayscale.</summary>
        public bool BlackAndWhite { get => m_blackAndWhiteOptionModel.Value; set => m_blackAndWhiteOptionModel.Value = value; }

        /// <summary>Specifies the file type to read in.</summary>
        public DocumentTypes DocumentTypes { get => m_documentTypesOptionModel.Value; set => m_documentTypesOptionModel.Value = value; }

        /// <summary>Specifies the type of render model that should be imported.</summary>
        public AutoCADRenderModelType RenderModelType { get => m_renderModelTypeOption.Value; set => m_renderModelTypeOption.Value = value; }

        /// <summary>Specifies the locations for additional fonts that are needed to read in a given file.</summary>
        public string FontDirectories { get => m_fontDirectoriesOptionModel.Value; set => m_fontDirectoriesOptionModel.Value = value; }

        /// <summary>Specifies the default units for the imported entities.</summary>
        public AutoCADUnits AutoCADDefaultUnits { get => m_defaultUnitsOptionModel.Value; set => m_defaultUnitsOptionModel.Value = value; }

        /// <summary>Specifies the method used to set the initial scene view for a new scene.</summary>
        public AutoCADModelLayoutToPaperSpaceViewType ModelLayoutToPaperSpaceViewType { get => m_modelLayoutToPaperSpaceViewTypeOptionModel.Value; set => m_modelLayoutToPaperSpaceViewTypeOptionModel.Value = value; }

        /// <summary>Specifies whether to import wireframe entities.</summary>
        public bool ImportWireframes { get => m_importWireframesOptionModel.Value; set => m_importWireframesOptionModel.Value = value; }
        
        /// <summary>Specifies whether to import hidden entities.</summary>
        public bool ImportHiddenObjects { get => m_importHiddenObjectsOptionModel.Value; set => m_importHiddenObjectsOptionModel.Value = value; }
        
        /// <summary>Specifies whether to prevent thumbnails from being created for the imported documents.</summary>
        public bool PreventThumbnailCreation { get => m_preventThumbnailCreationOptionModel.Value; set => m_preventThumbnailCreationOptionModel.Value = value; }
        
        /// <summary>Specifies whether to import line thickness with the imported entities.</summary>
        public bool LineThickness { get => m_lineThicknessOptionModel.Value; set => m_lineThicknessOptionModel.Value = value; }

        /// <inheritdoc cref="OptionModel.GetOptions()"/>
        public override List<OptionModel> GetOptions()
        {
            // The list is built once and cached in OptionModels. Options created after the first
            // call will not appear unless OptionModels is cleared.
            if (OptionModels == null)
            {
                // The base options come first and this format's options are appended. Display
                // order is decided afterwards by SortOptions, not by the order of the Add calls.
                List<OptionModel> options = base.GetOptions();
                // Every field added here must already have been created by InitializeOptions, or a
                // null entry goes into the list.
                options.Add(m_blackAndWhiteOptionModel);
                options.Add(m_documentTypesOptionModel);
                options.Add(m_renderModelTypeOption);
                options.Add(m_fontDirectoriesOptionModel);
                options.Add(m_defaultUnitsOptionModel);
                options.Add(m_modelLayoutToPaperSpaceViewTypeOptionModel);
                options.Add(m_importWireframesOptionModel);
                options.Add(m_importHiddenObjectsOptionModel);
                options.Add(m_preventThumbnailCreationOptionModel);
                options.Add(m_lineThicknessOptionModel);
                // Sorting happens once, when the list is cached. The returned list is the same
                // instance on every later call.
                OptionModels = SortOptions(options);
            }

            return OptionModels;
        }

        /// <inheritdoc cref="OptionModel.InitializeOptions" />
        public override void InitializeOptions()
        {
            // The guard makes repeated calls harmless. The fields are not recreated, so existing
            // option values are kept.
            if (!AreOptionsInitialized)
            {
                m_blackAndWhiteOptionModel = new BoolOptionModel(ImportExportModel, BlackAndWhiteOptionName, true, groupName: DrawingsGroupName);
                m_documentTypesOptionModel = new DocumentTypesOptionModel(ImportExportModel, GeneralGroupName);
                // The "as" cast gives null if ImportExportModel is not an AutoCADImportModel. The
                // constructor only accepts that type, so the cast matches here.
                m_renderModelTypeOption = new AutoCADRenderModelTypeOptionModel(ImportExportModel as AutoCADImportModel);
                m_fontDirectoriesOptionModel = new FolderPathOptionModel(ImportExportModel, nameof(FontDirectories), true, null, 0, true, false);
                // nameof ties the option name to the property name, so renaming the property also
                // changes the option it maps to.
                m_defaultUnitsOptionModel = new AutoCADDefaultUnitsOptionModel(ImportExportModel as AutoCADImportModel, nameof(AutoCADDefaultUnits));
                m_modelLayoutToPaperSpaceViewTypeOptionModel = new AutoCADModelLayoutToPaperSpaceViewTypeOptionModel(ImportExportModel as AutoCADImportModel, nameof(ModelLayoutToPaperSpaceViewType));
                // The option name is a literal rather than nameof(ImportWireframes), so renaming
                // the property does not change the mapped option.
                m_importWireframesOptionModel = new BoolOptionModel(ImportExportModel, "Wireframes", true, groupName: FilterGroupName);
                // Same literal mapping as "Wireframes": "HiddenObjects" must stay unchanged for
                // existing settings to keep matching.
                m_importHiddenObjectsOptionModel = new BoolOptionModel(ImportExportModel, "HiddenObjects", true, groupName: FilterGroupName);
                m_preventThumbnailCreationOptionModel = new BoolOptionModel(ImportExportModel, nameof(PreventThumbnailCreation), true, groupName: PerformanceGroupName);
                m_lineThicknessOptionModel = new BoolOptionModel(ImportExportModel, LineThicknessOptionName, true, groupName: DrawingsGroupName);
                // The base is initialized after this format's fields are created, so everything
                // the base does during initialization sees them already set.
                base.InitializeOptions();
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Constructs a new <see cref="AutoCADOptionsModel"/>.
        /// </summary>
        /// <param name="autoCADImportModel">Instance of <see cref="AutoCADImportModel"/> imported.</param>
        /// <param name="settings">Settings that belong to the <see cref="AutoCADOptionsModel"/>.</param>
        public AutoCADOptionsModel(AutoCADImportModel autoCADImportModel, ISettingsWrapper settings)
            : base(autoCADImportModel, "AutoCAD", settings)
        {
        }
        #endregion
    }
}
