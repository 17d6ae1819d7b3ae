/*
 * Adds PRC import settings to the B-rep and PMI options of its base class: assembly search
 * directories with a recursive flag, hidden-object and wireframe filters, a
 * construction-and-references choice, feature trees and missing-edge generation. InitializeOptions
 * creates the seven option objects once, inside the AreOptionsInitialized guard, and then runs the
 * base setup. GetOptions joins them with the base options, sorts them and caches the list in
 * OptionModels. Properties forward to each option's Value and so depend on initialization having
 * happened. Unlike the Inventor, JT, NX or PDF models, the constructor accepts the general
 * ExchangeImportWithBRepAndPMIModel rather than a format-specific model type.
 */
using System.Collections.Generic;
using SpinFire.Common.Interfaces;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Import;
using SpinFire.Graphics.Models.Options;
using SpinFire.UI.Graphics.Models.Import;
using SpinFire.IO.Options.Import;

namespace SpinFire.UI.Graphics.Models.Options.Import
{
    public class PRCOptionsModel : ExchangeImportWithBRepAndPMIOptionsModel
    {
        #region Public Properties

        /// <summary>
        /// Single folder-path string, paired with RecursiveDirectorySearch in the Assemblies group.
        /// </summary>
        public string SearchDirectories
        {
            get { return SearchDirectoriesOption.Value; }
            set { SearchDirectoriesOption.Value = value; }
        }
        public bool RecursiveDirectorySearch
        {
            get { return RecursiveDirectorySearchOption.Value; }
            set { RecursiveDirectorySearchOption.Value = value; }
        }

        public bool ImportHiddenObjects
        {
            get { return ImportHiddenObjectsOption.Value; }
            set { ImportHiddenObjectsOption.Value = value; }
        }

        public bool ImportWireframes
        {
            get { return ImportWireframesOption.Value; }
            set { ImportWireframesOption.Value = value; }
        }

        public bool ImportFeatureTrees
        {
            get { return ImportFeatureTreesOption.Value; }
            set { ImportFeatureTreesOption.Value = value; }
        }

        /// <summary>
        /// Enum-valued filter backed by a ConstructionAndReferencesOptionModel.
        /// </summary>
        public ConstructionAndReferences ImportConstructionAndReferences
        {
            get { return ImportConstructionAndReferencesOption.Value; }
            set { ImportConstructionAndReferencesOption.Value = value; }
        }

        public bool GenerateMissingEdges
        {
            get { return GenerateMissingEdgesOption.Value; }
            set { GenerateMissingEdgesOption.Value = value; }
        }
        #endregion

        #region Private Options

        private FolderPathOptionModel SearchDirectoriesOption;
        private BoolOptionModel RecursiveDirectorySearchOption;
        private BoolOptionModel ImportHiddenObjectsOption;
        private BoolOptionModel ImportWireframesOption;
        private BoolOptionModel ImportFeatureTreesOption;
        private ConstructionAndReferencesOptionModel ImportConstructionAndReferencesOption;
        private BoolOptionModel GenerateMissingEdgesOption;
        #endregion

        #region Public Methods

        /// <summary>
        /// Cached after the first call; SortOptions, not the Add order, sets the order of the
        /// returned list.
        /// </summary>
        public override List<OptionModel> GetOptions()
        {
            if (OptionModels == null)
            {
                //gets the options from the base class then adds on top of them
                var options = base.GetOptions();
                options.Add(SearchDirectoriesOption);
                options.Add(RecursiveDirectorySearchOption);
                options.Add(ImportHiddenObjectsOption);
                options.Add(ImportWireframesOption);
                options.Add(ImportConstructionAndReferencesOption);
                options.Add(ImportFeatureTreesOption);
                options.Add(GenerateMissingEdgesOption);
                OptionModels = ImportExportOptionsModel.SortOptions(options);
            }
            return OptionModels;
        }

        public override void InitializeOptions()
        {
            if (!AreOptionsInitialized)
            {
                // Built the same way as the Inventor and NX search-directory option: Assemblies
                // group, with recursive search next to it at orderNumberInsideGroup 2.
                SearchDirectoriesOption = new FolderPathOptionModel(ImportExportModel, SearchDirectoriesOptionName, true, AssembliesGroupName, 1, true, false);
                RecursiveDirectorySearchOption = new BoolOptionModel(ImportExportModel, RecursiveDirectorySearchOptionName, true, groupName: AssembliesGroupName, orderNumberInsideGroup: 2);
                ImportHiddenObjectsOption = new BoolOptionModel(ImportExportModel, "HiddenObjects", true, groupName: FilterGroupName);
                ImportWireframesOption = new BoolOptionModel(ImportExportModel, "Wireframes", true, groupName: FilterGroupName);
                // Tagged GeneralGroupName, with MiscGroupName as its preset group.
                ImportFeatureTreesOption = new BoolOptionModel(ImportExportModel, FeatureTreesOptionName, true, groupName: GeneralGroupName, presetGroupName: MiscGroupName);
                // Throws InvalidCastException if ImportExportModel is not an ExchangeImportModel.
                ImportConstructionAndReferencesOption = new ConstructionAndReferencesOptionModel((ExchangeImportModel)ImportExportModel, FilterGroupName);
                // The only option here in PerformanceGroupName; like feature trees, it carries
                // MiscGroupName as its preset group.
                GenerateMissingEdgesOption = new BoolOptionModel(ImportExportModel, "GenerateMissingEdges", true, groupName: PerformanceGroupName, presetGroupName: MiscGroupName);

                base.InitializeOptions();
            }
        }

        #endregion

        /// <summary>
        /// Takes the general ExchangeImportWithBRepAndPMIModel, so any model of that type can be
        /// passed in; the format name is fixed to "PRC".
        /// </summary>
        public PRCOptionsModel(ExchangeImportWithBRepAndPMIModel exchangeImportWithBRepAndPMIModel, ISettingsWrapper settings)
            : base(exchangeImportWithBRepAndPMIModel, "PRC", settings)
        {
        }
    }
}
