/*
 * Builds the option set for CATIA V5 imports on the BRep/PMI exchange base and adds a nested
 * ParallelImportOptionsModel whose options are merged into this one. InitializeOptions creates one
 * option model per setting against the shared ImportExportModel, then initializes the parallel
 * model, then the base. GetOptions appends these models and the parallel model's options to the
 * base list, sorts the result once and caches it in OptionModels. UpdateDependencies passes option
 * changes on to the parallel model. Properties forward to each model's Value, so InitializeOptions
 * must run before they or GetOptions are used.
 */
using SpinFire.Common.Interfaces;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Import;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Import;
using SpinFire.UI.Graphics.Models.Import;
using System.Collections.Generic;
using SpinFire.IO.Options;
using CATIAV5ImportModel = SpinFire.UI.Graphics.Models.Import.CATIAV5ImportModel;

namespace SpinFire.UI.Graphics.Models.Options.Import
{
    /// <summary>A class of <see cref="OptionModel"/> related to importing 'CATIAV5' files.</summary>
    public class CATIAV5OptionsModel : ExchangeImportWithBRepAndPMIOptionsModel
    {
        /// <summary>
        /// Backing models for the public properties. All fifteen stay null until InitializeOptions
        /// and are then added to the list by GetOptions.
        /// </summary>
        private BoolOptionModel m_lineThicknessOptionModel;
        private BoolOptionModel m_blackAndWhiteOptionModel;
        private BoolOptionModel m_importAttributesOptionModel;
        private ConstructionAndReferencesOptionModel m_importReferencesAndConstructionOptionModel;
        private BoolOptionModel m_importHiddenObjectsOptionModel;
        /// <summary>
        /// Enum-valued option for the unit used when the data set gives none. It needs an
        /// ExchangeImportModel, not the general interface.
        /// </summary>
        private DefaultUnitsOptionModel m_defaultUnitsOptionModel;
        private BoolOptionModel m_importWireframesOptionModel;
        /// <summary>
        /// CachePath has no group, while SearchDirectories is placed in the Assemblies group.
        /// </summary>
        private FolderPathOptionModel m_cachePathOptionModel;
        private BoolOptionModel m_checkForMissingPartsOptionModel;
        private FolderPathOptionModel m_searchDirectoriesOptionModel;
        private BoolOptionModel m_recursiveDirectorySearchOptionModel;
        private BoolOptionModel m_importDetailSheetsOptionModel;
        private BoolOptionModel m_importHiddenEntitiesOptionModel;
        private BoolOptionModel m_importConstructionEntitiesOptionModel;
        /// <summary>
        /// Feature-tree flag. Its name comes from an inherited constant, and it shares a display
        /// group and preset group with the active-filter style options.
        /// </summary>
        private BoolOptionModel m_importFeatureTreesOptionModel;

        #region Public Properties
        /// <summary>Import line thickness with the imported entities.</summary>
        public bool LineThickness { get => m_lineThicknessOptionModel.Value; set => m_lineThicknessOptionModel.Value = value; }

        /// <summary>Convert all colors to grayscale</summary>
        public bool BlackAndWhite { get => m_blackAndWhiteOptionModel.Value; set => m_blackAndWhiteOptionModel.Value = value; }

        /// <summary>Import attribute-type entity data.</summary>
        public bool ImportAttributes { get => m_importAttributesOptionModel.Value; set => m_importAttributesOptionModel.Value = value; }

        /// <summary>Specifies how construction and reference type entities should be imported.</summary>
        public ConstructionAndReferences ImportConstructionAndReferences { get => m_importReferencesAndConstructionOptionModel.Value; set => m_importReferencesAndConstructionOptionModel.Value = value; }

        /// <summary>Import hidden objects.</summary>
        public bool ImportHiddenObjects { get => m_importHiddenObjectsOptionModel.Value; set => m_importHiddenObjectsOptionModel.Value = value; }

        /// <summary>Import wireframe entities.</summary>
        public bool ImportWireframes { get => m_importWireframesOptionModel.Value; set => m_importWireframesOptionModel.Value = value; }

        /// <summary>DetailSheets</summary>
        public bool DetailSheets { get => m_importDetailSheetsOptionModel.Value; set => m_importDetailSheetsOptionModel.Value = value; }

        /// <summary>Specifies the default unit type for entities imported without units specified in the data set.</summary>
        public DefaultUnits DefaultUnits { get => m_defaultUnitsOptionModel.Value; set => m_defaultUnitsOptionModel.Value = value; }

        /// <summary>The location of where the CATIAV5 parts should be cached.</summary>
        public string CachePath { get => m_cachePathOptionModel.Value; set => m_cachePathOptionModel.Value = value; }

        /// <summary>Searches for missing parts during import.</summary>
        public bool CheckForMissingParts { get => m_checkForMissingPartsOptionModel.Value; set => m_checkForMissingPartsOptionModel.Value = value; }

        /// <summary>Specifies the locations of additional CATIAV5 files (sub-assemblies and/or parts) that are needed to read in a given assembly.</summary>
        public string SearchDirectories { get => m_searchDirectoriesOptionModel.Value; set => m_searchDirectoriesOptionModel.Value = value; }

        /// <summary>Specifies whether or not to recursively search for the locations specified in <see cref="SearchDirectories"/>.</summary>
        public bool RecursiveDirectorySearch { get => m_recursiveDirectorySearchOptionModel.Value; set => m_recursiveDirectorySearchOptionModel.Value = value; }

        /// <summary>Import hidden entities.</summary>
        public bool ImportHiddenEntities { get => m_importHiddenEntitiesOptionModel.Value; set => m_importHiddenEntitiesOptionModel.Value = value; }

        /// <summary>Import construction-type entities.</summary>
        public bool ImportConstructionEntities { get => m_importConstructionEntitiesOptionModel.Value; set => m_importConstructionEntitiesOptionModel.Value = value; }

        /// <summary>Import feature trees.</summary>
        public bool ImportFeatureTrees { get => m_importFeatureTreesOptionModel.Value; set => m_importFeatureTreesOptionModel.Value = value; }

        /// <summary>The model containing the parrallel import option models.</summary>
        public ParallelImportOptionsModel ParallelImportOptionsModel { get => m_parallelImportOptionsModel; }

        /// <inheritdoc cref="OptionModel.GetOptions()"/>
        public override List<OptionModel> GetOptions()
        {
            // Built once. Later calls return the cached list, so the parallel model's options are
            // also captured only at that first call.
            if (OptionModels == null)
            {
                // The base options come first, and the V5 options and parallel options are
                // appended to that same list.
                List<OptionModel> options = base.GetOptions();
                options.Add(m_lineThicknessOptionModel);
                options.Add(m_blackAndWhiteOptionModel);
                options.Add(m_defaultUnitsOptionModel);
                options.Add(m_cachePathOptionModel);
                options.Add(m_checkForMissingPartsOptionModel);
                options.Add(m_importAttributesOptionModel);
                options.Add(m_importReferencesAndConstructionOptionModel);
                options.Add(m_importHiddenObjectsOptionModel);
                options.Add(m_importWireframesOptionModel);
                options.Add(m_searchDirectoriesOptionModel);
                options.Add(m_recursiveDirectorySearchOptionModel);
                options.Add(m_importDetailSheetsOptionModel);
                options.Add(m_importHiddenEntitiesOptionModel);
                options.Add(m_importConstructionEntitiesOptionModel);
                options.Add(m_importFeatureTreesOptionModel);
                // Merges the nested parallel-import options into this flat list, so they are
                // sorted with the CATIA V5 options and show up as part of this model. This relies
                // on the parallel model having been initialized.
                options.AddRange(ParallelImportOptionsModel.GetOptions());
                // A single sort over the whole combined list. Its result is the cache tested
                // above.
                OptionModels = SortOptions(options);
            }

            // The same cached list instance is returned on every call after the first.
            return OptionModels;
        }

        /// <inheritdoc cref="OptionModel.UpdateDependencies"/>
        public override void UpdateDependencies(OptionModel changedOptionModel)
        {
            // Forwards only to the parallel model and does not call base.UpdateDependencies. A
            // changed option therefore reaches just the parallel model's dependency handling
            // through this override.
            ParallelImportOptionsModel.UpdateDependencies(changedOptionModel);
        }

        /// <inheritdoc cref="OptionModel.InitializeOptions" />
        public override void InitializeOptions()
        {
            // The guard stops repeat calls from replacing option models that the properties and
            // the cached option list already refer to.
            if (!AreOptionsInitialized)
            {
                m_lineThicknessOptionModel = new BoolOptionModel(ImportExportModel, LineThicknessOptionName, true, groupName: DrawingsGroupName);
                m_blackAndWhiteOptionModel = new BoolOptionModel(ImportExportModel, BlackAndWhiteOptionName, true, groupName: DrawingsGroupName);
                m_importHiddenEntitiesOptionModel = new BoolOptionModel(ImportExportModel, HiddenEntitiesOptionName, true, groupName: DrawingsGroupName);
                m_importConstructionEntitiesOptionModel = new BoolOptionModel(ImportExportModel, ConstructionEntitiesOptionName, true, groupName: DrawingsGroupName);
                // The as cast gives null if the shared model is not an ExchangeImportModel. The
                // option is placed under GeneralGroupName with MiscGroupName after it.
                m_defaultUnitsOptionModel = new DefaultUnitsOptionModel(ImportExportModel as ExchangeImportModel, DefaultUnitsOptionName, GeneralGroupName, MiscGroupName);
                // CachePath gets a null group and 0 in the next position, where SearchDirectories
                // below gets the Assemblies group and 1.
                m_cachePathOptionModel = new FolderPathOptionModel(ImportExportModel, nameof(CachePath), false, null, 0, true, false);
                m_checkForMissingPartsOptionModel = new BoolOptionModel(ImportExportModel, CheckForMissingPartsOptionName, true, groupName: AssembliesGroupName);
                m_importAttributesOptionModel = new BoolOptionModel(ImportExportModel, "Attributes", true, groupName: FilterGroupName);
                m_importReferencesAndConstructionOptionModel = new ConstructionAndReferencesOptionModel(ImportExportModel as ExchangeImportModel, groupName: FilterGroupName);
                // Feature trees are listed in the General group but belong to the Misc preset
                // group.
                m_importFeatureTreesOptionModel = new BoolOptionModel(ImportExportModel, FeatureTreesOptionName, true, groupName: GeneralGroupName, presetGroupName: MiscGroupName);
                m_importHiddenObjectsOptionModel = new BoolOptionModel(ImportExportModel, "HiddenObjects", true, groupName: FilterGroupName);
                m_importWireframesOptionModel = new BoolOptionModel(ImportExportModel, "Wireframes", true, groupName: FilterGroupName);
                m_searchDirectoriesOptionModel = new FolderPathOptionModel(ImportExportModel, SearchDirectoriesOptionName, true, AssembliesGroupName, 1, true, false);
                // The recursive toggle is given order 2 inside the Assemblies group, next to the
                // search directories option.
                m_recursiveDirectorySearchOptionModel = new BoolOptionModel(ImportExportModel, RecursiveDirectorySearchOptionName, true, groupName: AssembliesGroupName, orderNumberInsideGroup: 2);
                // DetailSheets gets no group name. nameof keeps the option name equal to the
                // property name, so renaming the property also renames the option.
                m_importDetailSheetsOptionModel = new BoolOptionModel(ImportExportModel, nameof(DetailSheets), true);
                // The parallel model is bound to the same ImportExportModel. Its initialization
                // comes before the base initialization and must happen before GetOptions asks it
                // for its options.
                ParallelImportOptionsModel.InitializeOptions(ImportExportModel);
                // Base initialization runs only after every V5 field and the parallel model are
                // set up.
                base.InitializeOptions();
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Constructs a new <see cref="CATIAV5OptionsModel"/>.
        /// </summary>
        /// <param name="catiaV5ImportModel">Instance of <see cref="CATIAV5ImportModel"/> imported.</param>
        /// <param name="settings">Settings that belong to the <see cref="CATIAV5OptionsModel"/>.</param>
        public CATIAV5OptionsModel(CATIAV5ImportModel catiaV5ImportModel, ISettingsWrapper settings)
            : base(catiaV5ImportModel, "CATIAV5", settings)
        {
        }
        #endregion

        #region Private Fields
        /// <summary>
        /// C# runs field initializers before the base constructor, so this instance exists before
        /// any constructor code runs. Because the field is readonly, the ParallelImportOptionsModel
        /// property returns the same object for the lifetime of this model.
        /// </summary>
        private readonly ParallelImportOptionsModel m_parallelImportOptionsModel = new ParallelImportOptionsModel();
        #endregion
    }
}
