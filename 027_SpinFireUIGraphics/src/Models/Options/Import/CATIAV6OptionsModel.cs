/*
 * Extends ExchangeImportWithBRepAndPMIOptionsModel with ten more option models. They cover drawing
 * output, entity and object filters, document types and assembly search folders. Each public
 * property passes straight through to the Value of one option model, so InitializeOptions must run
 * before any property is touched or GetOptions is called; until then every field is null.
 * InitializeOptions builds these models and then hands on to the base. GetOptions appends them to
 * the base's list, runs SortOptions over the whole list and caches the result in OptionModels. The
 * constructor only forwards the model, the name "CATIAV6" and the settings.
 */
using SpinFire.Common.Interfaces;
using SpinFire.IO.Options.Import;
using SpinFire.UI.Graphics.Models.Import;
using System.Collections.Generic;
using System.Drawing;
using Colors = System.Windows.Media.Colors;

namespace SpinFire.UI.Graphics.Models.Options.Import
{
    public class CATIAV6OptionsModel : ExchangeImportWithBRepAndPMIOptionsModel
    {
        private SpinFire.Graphics.Models.Options.BoolOptionModel _lineThickness;
        private SpinFire.Graphics.Models.Options.BoolOptionModel _blackAndWhite;
        private ConstructionAndReferencesOptionModel _importConstructionAndReferences;
        private SpinFire.Graphics.Models.Options.BoolOptionModel _importHiddenObjects;
        private SpinFire.Graphics.Models.Options.BoolOptionModel _importWireframes;
        /// <summary>
        /// Capitalised unlike its siblings, this field backs the DocumentTypes property and is
        /// created with GeneralGroupName rather than a filter or drawings group.
        /// </summary>
        private DocumentTypesOptionModel _ImportDocumentTypes;
        private FolderPathOptionModel _searchDirectoriesOption;
        private SpinFire.Graphics.Models.Options.BoolOptionModel _recursiveSearch;
        private SpinFire.Graphics.Models.Options.BoolOptionModel _importHiddenEntities;
        private SpinFire.Graphics.Models.Options.BoolOptionModel _importConstructionEntities;

        public bool LineThickness
        {
            get => _lineThickness.Value;
            set => _lineThickness.Value = value;
        }

        public bool BlackAndWhite
        {
            get => _blackAndWhite.Value;
            set => _blackAndWhite.Value = value;
        }

        public ConstructionAndReferences ImportConstructionAndReferences
        {
            get => _importConstructionAndReferences.Value;
            set => _importConstructionAndReferences.Value = value;
        }

        public bool ImportHiddenObjects
        {
            get => _importHiddenObjects.Value;
            set => _importHiddenObjects.Value = value;
        }

        public bool ImportWireframes
        {
            get => _importWireframes.Value;
            set => _importWireframes.Value = value;
        }

        public DocumentTypes DocumentTypes
        {
            get => _ImportDocumentTypes.Value;
            set => _ImportDocumentTypes.Value = value;
        }

        /// <summary>
        /// The whole search-folder setting is one string, exactly as the FolderPathOptionModel
        /// holds it; nothing here splits or checks it.
        /// </summary>
        public string SearchDirectories
        {
            get => _searchDirectoriesOption.Value;
            set => _searchDirectoriesOption.Value = value;
        }

        public bool RecursiveDirectorySearch
        {
            get => _recursiveSearch.Value;
            set => _recursiveSearch.Value = value;
        }

        public bool ImportHiddenEntities
        {
            get => _importHiddenEntities.Value;
            set => _importHiddenEntities.Value = value;
        }

        public bool ImportConstructionEntities
        {
            get => _importConstructionEntities.Value;
            set => _importConstructionEntities.Value = value;
        }

        /// <summary>
        /// Built only once. While OptionModels is null, this takes the base's list, appends this
        /// class's ten models and stores what SortOptions returns. Every later call returns that
        /// cached list, so models replaced after the first call would not show up in it.
        /// </summary>
        public override List<SpinFire.Graphics.Models.Options.OptionModel> GetOptions()
        {
            if (OptionModels == null)
            {
                List<SpinFire.Graphics.Models.Options.OptionModel> options = base.GetOptions();
                // The order of these Add calls is only the input order for SortOptions. Called
                // before InitializeOptions, this block would append ten null entries, because the
                // fields are still unset.
                options.Add(_lineThickness);
                options.Add(_blackAndWhite);
                options.Add(_ImportDocumentTypes);
                options.Add(_importConstructionAndReferences);
                options.Add(_importHiddenObjects);
                options.Add(_importWireframes);
                options.Add(_searchDirectoriesOption);
                options.Add(_recursiveSearch);
                options.Add(_importHiddenEntities);
                options.Add(_importConstructionEntities);
                this.OptionModels = SortOptions(options);
            }

            return OptionModels;
        }

        /// <summary>
        /// The AreOptionsInitialized guard keeps a repeated call from replacing option objects that
        /// the properties and any cached OptionModels list already refer to.
        /// </summary>
        public override void InitializeOptions()
        {
            if (!AreOptionsInitialized)
            {
                // All four drawing switches share DrawingsGroupName with group number and in-group
                // order 0, so no order number tells them apart.
                _lineThickness = new SpinFire.Graphics.Models.Options.BoolOptionModel(ImportExportModel,
                                    LineThicknessOptionName,
                                    true,
                                    null,
                                    groupNumber: 0,
                                    orderNumberInsideGroup: 0,
                                    groupName: DrawingsGroupName);
                _blackAndWhite = new SpinFire.Graphics.Models.Options.BoolOptionModel(ImportExportModel,
                                    BlackAndWhiteOptionName,
                                    true,
                                    null,
                                    groupNumber: 0,
                                    orderNumberInsideGroup: 0,
                                    groupName: DrawingsGroupName);
                _importHiddenEntities = new SpinFire.Graphics.Models.Options.BoolOptionModel(ImportExportModel,
                                   HiddenEntitiesOptionName,
                                   true,
                                   null,
                                   groupNumber: 0,
                                   orderNumberInsideGroup: 0,
                                   groupName: DrawingsGroupName);
                _importConstructionEntities = new SpinFire.Graphics.Models.Options.BoolOptionModel(ImportExportModel,
                                   ConstructionEntitiesOptionName,
                                   true,
                                   null,
                                   groupNumber: 0,
                                   orderNumberInsideGroup: 0,
                                   groupName: DrawingsGroupName);
                // GeneralGroupName serves as both the group and the preset group.
                // DocumentTypesOptionModel accepts any IImportExportModel, so no cast is needed
                // here.
                _ImportDocumentTypes = new DocumentTypesOptionModel(ImportExportModel, GeneralGroupName, GeneralGroupName);
                // This is an explicit cast. ImportExportModel must really be an
                // ExchangeImportModel, or initialization throws InvalidCastException at this line.
                _importConstructionAndReferences = new ConstructionAndReferencesOptionModel((SpinFire.Graphics.Models.Import.ExchangeImportModel)ImportExportModel,
                                                            FilterGroupName);
                // Hidden objects and wireframes use literal option names and sit in
                // FilterGroupName. The hidden-entity and construction-entity switches go in the
                // drawings group instead.
                _importHiddenObjects = new SpinFire.Graphics.Models.Options.BoolOptionModel(ImportExportModel,
                                        "HiddenObjects",
                                        true,
                                        null,
                                        groupNumber: 0,
                                        orderNumberInsideGroup: 0,
                                        groupName: FilterGroupName);
                _importWireframes = new SpinFire.Graphics.Models.Options.BoolOptionModel(ImportExportModel,
                                        "Wireframes",
                                        true,
                                        null,
                                        groupNumber: 0,
                                        orderNumberInsideGroup: 0,
                                        groupName: FilterGroupName);
                // Only the two assembly-search options have a non-zero in-group order: 1 for the
                // folder path here and 2 for _recursiveSearch. Every other model in this class
                // uses 0.
                _searchDirectoriesOption = new FolderPathOptionModel(ImportExportModel,
                                        SearchDirectoriesOptionName,
                                        true,
                                        AssembliesGroupName,
                                        orderNumberInsideGroup: 1);
                _recursiveSearch = new SpinFire.Graphics.Models.Options.BoolOptionModel(ImportExportModel,
                                        RecursiveDirectorySearchOptionName,
                                        true,
                                        null,
                                        groupNumber: 0,
                                        orderNumberInsideGroup: 2,
                                        groupName: AssembliesGroupName);
                // This runs after all ten of this class's models exist and carries initialization
                // on up the inheritance chain.
                base.InitializeOptions();
            }
        }

        /// <summary>
        /// The body is empty. The model, the fixed name "CATIAV6" and the settings go to the base,
        /// and nothing is built until InitializeOptions is called.
        /// </summary>
        public CATIAV6OptionsModel(CATIAV6ImportModel catiaV6ImportModel, ISettingsWrapper settings) : base(catiaV6ImportModel, "CATIAV6", settings)
        {
        }
    }
}
