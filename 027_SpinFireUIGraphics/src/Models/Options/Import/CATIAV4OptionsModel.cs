/*
 * Builds the option set shown for CATIA V4 imports on top of the BRep/PMI exchange base class.
 * InitializeOptions creates one option model per setting, each bound to the shared
 * ImportExportModel and tagged with a display group, and then hands over to the base. GetOptions
 * later takes the base list, appends these models, sorts the combined list once and caches it in
 * OptionModels. The public properties read and write the Value of their option model, so they,
 * like GetOptions, need InitializeOptions to have run first. The CATIAV4ImportModel alias pins
 * that name to the type in the UI Import namespace for the constructor.
 */
using SpinFire.Common.Interfaces;
using SpinFire.Graphics.Models.Import;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Import;
using SpinFire.UI.Graphics.Models.Import;
using System.Collections.Generic;
using CATIAV4ImportModel = SpinFire.UI.Graphics.Models.Import.CATIAV4ImportModel;

namespace SpinFire.UI.Graphics.Models.Options.Import
{
    /// <summary>A class of <see cref="OptionModel"/> related to importing 'CATIAV4' files.</summary>
    public class CATIAV4OptionsModel : ExchangeImportWithBRepAndPMIOptionsModel
    {
        /// <summary>
        /// Backing option models for the public properties. Each stays null until InitializeOptions
        /// assigns it, and GetOptions adds all fifteen to the option list.
        /// </summary>
        private BoolOptionModel m_lineThicknessOptionModel;
        private BoolOptionModel m_blackAndWhiteOptionModel;
        private BoolOptionModel m_importAttributesOptionModel;
        /// <summary>
        /// Holds an enum value, not a flag, so one setting chooses how construction and reference
        /// entities are treated.
        /// </summary>
        private ConstructionAndReferencesOptionModel m_importConstructionAndReferencesOptionModel;
        private BoolOptionModel m_importHiddenObjectsOptionModel;
        private BoolOptionModel m_importActiveFilterOptionModel;
        private BoolOptionModel m_importWireframesOptionModel;
        private ConfigurationOptionModel m_configurationOptionModel;
        /// <summary>
        /// String-valued option; its property passes the text through unchanged.
        /// </summary>
        private StringOptionModel m_logicalNameForRootDirectoryOptionModel;
        private BoolOptionModel m_logicalNameSearchingOptionModel;
        private DocumentTypesOptionModel m_documentTypesOptionModel;
        /// <summary>
        /// Folder-path option whose string value is read by the SearchDirectories property, paired
        /// with the recursive-search flag below.
        /// </summary>
        private FolderPathOptionModel m_searchDirectoriesOptionModel;
        private BoolOptionModel m_recursiveDirectorySearchOptionModel;
        private BoolOptionModel m_importHiddenEntitiesOptionModel;
        private BoolOptionModel m_importConstructionEntitiesOptionModel;


        #region Public Properties
        /// <summary>Import line thickness with the imported entities.</summary>
        public bool LineThickness { get => m_lineThicknessOptionModel.Value; set => m_lineThicknessOptionModel.Value = value; }

        /// <summary>Convert all colors to grayscale</summary>
        public bool BlackAndWhite { get => m_blackAndWhiteOptionModel.Value; set => m_blackAndWhiteOptionModel.Value = value; }

        /// <summary>Import attribute-type entity data.</summary>
        public bool ImportAttributes { get => m_importAttributesOptionModel.Value; set => m_importAttributesOptionModel.Value = value; }

        /// <summary>Specifies how construction and reference type entities should be imported.</summary>
        public ConstructionAndReferences ImportConstructionAndReferences { get => m_importConstructionAndReferencesOptionModel.Value; set => m_importConstructionAndReferencesOptionModel.Value = value; }

        /// <summary>Import hidden objects.</summary>
        public bool ImportHiddenObjects { get => m_importHiddenObjectsOptionModel.Value; set => m_importHiddenObjectsOptionModel.Value = value; }

        /// <summary>Import entities that use Active Filter.</summary>
        public bool ImportActiveFilter { get => m_importActiveFilterOptionModel.Value; set => m_importActiveFilterOptionModel.Value = value; }

        /// <summary>Import wireframe entities.</summary>
        public bool ImportWireframes { get => m_importWireframesOptionModel.Value; set => m_importWireframesOptionModel.Value = value; }

        /// <summary>Specifies the type of configuration to be applied to the 'configurables' in the imported CATIA V4 data set.</summary>
        public ConfigurationTypes Configuration { get => m_configurationOptionModel.Value; set => m_configurationOptionModel.Value = value; }

        /// <summary>The logical location ( device@root_directory ) of the file to be imported.</summary>
        public string LogicalNameForRootDirectory { get => m_logicalNameForRootDirectoryOptionModel.Value; set => m_logicalNameForRootDirectoryOptionModel.Value = value; }

        /// <summary>If true, logical search will be performed.</summary>
        public bool LogicalNameSearching { get => m_logicalNameSearchingOptionModel.Value; set => m_logicalNameSearchingOptionModel.Value = value; }

        /// <summary>Specifies the file type to read in.</summary>
        public DocumentTypes DocumentTypes { get => m_documentTypesOptionModel.Value; set => m_documentTypesOptionModel.Value = value; }

        /// <summary>Specifies the locations of additional CATIAV4 files (sub-assemblies and/or parts) that are needed to read in a given assembly.</summary>
        public string SearchDirectories { get => m_searchDirectoriesOptionModel.Value; set => m_searchDirectoriesOptionModel.Value = value; }

        /// <summary>Specifies whether or not to recursively search for the locations specified in <see cref="SearchDirectories"/>.</summary>
        public bool RecursiveDirectorySearch { get => m_recursiveDirectorySearchOptionModel.Value; set => m_recursiveDirectorySearchOptionModel.Value = value; }

        /// <summary>Import hidden entities.</summary>
        public bool ImportHiddenEntities { get => m_importHiddenEntitiesOptionModel.Value; set => m_importHiddenEntitiesOptionModel.Value = value; }

        /// <summary>Import construction-type entities.</summary>
        public bool ImportConstructionEntities { get => m_importConstructionEntitiesOptionModel.Value; set => m_importConstructionEntitiesOptionModel.Value = value; }

        /// <inheritdoc cref="OptionModel.GetOptions()"/>
        public override List<OptionModel> GetOptions()
        {
            // The list is built only on the first call. After that the cached OptionModels list is
            // returned as is, so option models created later are not added.
            if (OptionModels == null)
            {
                // Starts from the base class's options, so the CATIA V4 options are appended after
                // them and all are sorted together.
                List<OptionModel> options = base.GetOptions();
                options.Add(m_lineThicknessOptionModel);
                options.Add(m_blackAndWhiteOptionModel);
                options.Add(m_importActiveFilterOptionModel);
                options.Add(m_importAttributesOptionModel);
                options.Add(m_importConstructionAndReferencesOptionModel);
                options.Add(m_importHiddenObjectsOptionModel);
                options.Add(m_importWireframesOptionModel);
                options.Add(m_configurationOptionModel);
                options.Add(m_logicalNameForRootDirectoryOptionModel);
                options.Add(m_logicalNameSearchingOptionModel);
                options.Add(m_documentTypesOptionModel);
                options.Add(m_searchDirectoriesOptionModel);
                options.Add(m_recursiveDirectorySearchOptionModel);
                options.Add(m_importHiddenEntitiesOptionModel);
                options.Add(m_importConstructionEntitiesOptionModel);
                // Sorting runs once over the combined list. The result becomes the cache that the
                // null check above tests.
                OptionModels = SortOptions(options);
            }

            // Callers get the cached list itself, so every call returns the same instance.
            return OptionModels;
        }

        /// <inheritdoc cref="OptionModel.InitializeOptions" />
        public override void InitializeOptions()
        {
            // Without this guard, a second call would create fresh option models that the cached
            // OptionModels list would not contain, and the properties would then point at
            // different objects than the list.
            if (!AreOptionsInitialized)
            {
                // The drawing-related flags share DrawingsGroupName. Their option names come from
                // inherited constants that the CATIA V5 model uses as well.
                m_lineThicknessOptionModel = new BoolOptionModel(ImportExportModel, LineThicknessOptionName, true, groupName: DrawingsGroupName);
                m_blackAndWhiteOptionModel = new BoolOptionModel(ImportExportModel, BlackAndWhiteOptionName, true, groupName: DrawingsGroupName);
                m_importHiddenEntitiesOptionModel = new BoolOptionModel(ImportExportModel, HiddenEntitiesOptionName, true, groupName: DrawingsGroupName);
                m_importConstructionEntitiesOptionModel = new BoolOptionModel(ImportExportModel, ConstructionEntitiesOptionName, true, groupName: DrawingsGroupName);
                // Attributes, HiddenObjects and Wireframes are filter options named by literal
                // strings rather than inherited constants.
                m_importAttributesOptionModel = new BoolOptionModel(ImportExportModel, "Attributes", true, groupName: FilterGroupName);
                // Active filter is listed in the General group but belongs to the Misc preset
                // group.
                m_importActiveFilterOptionModel = new BoolOptionModel(ImportExportModel, ActiveFilterOptionName, true, groupName: GeneralGroupName, presetGroupName: MiscGroupName);
                // The as cast gives null when ImportExportModel is not an ExchangeImportModel.
                // This option and the Configuration option both take that narrower type.
                m_importConstructionAndReferencesOptionModel = new ConstructionAndReferencesOptionModel(ImportExportModel as ExchangeImportModel, groupName: FilterGroupName);
                m_importHiddenObjectsOptionModel = new BoolOptionModel(ImportExportModel, "HiddenObjects", true, groupName: FilterGroupName);
                m_importWireframesOptionModel = new BoolOptionModel(ImportExportModel, "Wireframes", true, groupName: FilterGroupName);
                // No group name is passed to the two logical-name options. nameof ties each option
                // name to its property's name, so renaming the property also renames the option.
                m_logicalNameForRootDirectoryOptionModel = new StringOptionModel(ImportExportModel, nameof(LogicalNameForRootDirectory), true);
                m_logicalNameSearchingOptionModel = new BoolOptionModel(ImportExportModel, nameof(LogicalNameSearching), true);
                // Configuration is placed in the General group with MiscGroupName as the next
                // argument, which matches how the active-filter option pairs its display group and
                // preset group.
                m_configurationOptionModel = new ConfigurationOptionModel(ImportExportModel as ExchangeImportModel, GeneralGroupName, MiscGroupName);
                m_documentTypesOptionModel = new DocumentTypesOptionModel(ImportExportModel, GeneralGroupName);
                // Search directories and the recursive toggle both go in the Assemblies group. The
                // toggle is given order 2 within that group.
                m_searchDirectoriesOptionModel = new FolderPathOptionModel(ImportExportModel, SearchDirectoriesOptionName, true, AssembliesGroupName, 1, true, false);
                m_recursiveDirectorySearchOptionModel = new BoolOptionModel(ImportExportModel, RecursiveDirectorySearchOptionName, true, groupName: AssembliesGroupName, orderNumberInsideGroup: 2);
                // Base initialization runs last, after every field in this class has been
                // assigned.
                base.InitializeOptions();
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Constructs a new <see cref="CATIAV4OptionsModel"/>.
        /// </summary>
        /// <param name="catiaV4ImportModel">Instance of <see cref="CATIAV4ImportModel"/> imported.</param>
        /// <param name="settings">Settings that belong to the <see cref="CATIAV4OptionsModel"/>.</param>
        public CATIAV4OptionsModel(CATIAV4ImportModel catiaV4ImportModel, ISettingsWrapper settings)
            : base(catiaV4ImportModel, "CATIAV4", settings)
        {
        }
        #endregion
    }
}
