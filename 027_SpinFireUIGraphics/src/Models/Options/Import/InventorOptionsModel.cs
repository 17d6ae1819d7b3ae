/*
 * Holds the Inventor-specific import settings on top of the B-rep import options of its base
 * class, each kept in a BoolOptionModel or FolderPathOptionModel field and exposed through a typed
 * property that reads and writes the option's Value. InitializeOptions creates the seven option
 * objects and then runs the base setup, all inside an AreOptionsInitialized guard. Until it runs
 * the fields are null, so the properties would throw and GetOptions would add nulls. GetOptions
 * then merges the base list with these options, sorts it through
 * ImportExportOptionsModel.SortOptions and caches the result in OptionModels.
 */
using System.Collections.Generic;
using SpinFire.Common.Interfaces;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Options;
using SpinFire.UI.Graphics.Models.Import;

namespace SpinFire.UI.Graphics.Models.Options.Import
{
    public class InventorOptionsModel : ExchangeImportWithBRepOptionsModel
    {
        #region Public Properties

        /// <summary>
        /// Every property here is a pass-through: no value is held on this model itself, so reads
        /// and writes go straight to the underlying option object.
        /// </summary>
        public bool ImportAttributes
        {
            get { return ImportAttributesOption.Value; }
            set { ImportAttributesOption.Value = value; }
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

        public bool CheckForMissingParts
        {
            get { return CheckForMissingPartsOption.Value; }
            set { CheckForMissingPartsOption.Value = value; }
        }

        /// <summary>
        /// Held as a single string by the FolderPathOptionModel rather than as a collection of
        /// paths.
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

        public bool EmbeddedTessellation
        {
            get { return EmbeddedTessellationOption.Value; }
            set { EmbeddedTessellationOption.Value = value; }
        }
        #endregion

        #region Private Options

        private BoolOptionModel ImportAttributesOption;
        private BoolOptionModel ImportHiddenObjectsOption;
        private BoolOptionModel ImportWireframesOption;
        private BoolOptionModel CheckForMissingPartsOption;
        private FolderPathOptionModel SearchDirectoriesOption;
        private BoolOptionModel RecursiveDirectorySearchOption;
        private BoolOptionModel EmbeddedTessellationOption;
        #endregion

        #region Public Methods

        /// <summary>
        /// Built once: after OptionModels is set, later calls return the cached list, so replacing
        /// an option field after the first call does not change what is returned. The Add order
        /// below does not fix the final order, which comes from SortOptions.
        /// </summary>
        public override List<OptionModel> GetOptions()
        {
            if (OptionModels == null)
            {
                //gets the options from the base class then adds on top of them
                var options = base.GetOptions();
                options.Add(ImportAttributesOption);
                options.Add(CheckForMissingPartsOption);
                options.Add(ImportHiddenObjectsOption);
                options.Add(ImportWireframesOption);
                options.Add(SearchDirectoriesOption);
                options.Add(RecursiveDirectorySearchOption);
                options.Add(EmbeddedTessellationOption);
                OptionModels = ImportExportOptionsModel.SortOptions(options);
            }
            return OptionModels;
        }

        public override void InitializeOptions()
        {
            if (!AreOptionsInitialized)
            {
                // Attributes, hidden objects and wireframes are all tagged FilterGroupName, while
                // missing-parts checking, search directories and recursive search share
                // AssembliesGroupName.
                ImportAttributesOption = new BoolOptionModel(ImportExportModel, "Attributes", true, groupName: FilterGroupName);
                CheckForMissingPartsOption = new BoolOptionModel(ImportExportModel, CheckForMissingPartsOptionName, true, groupName: AssembliesGroupName);
                ImportHiddenObjectsOption = new BoolOptionModel(ImportExportModel, "HiddenObjects", true, groupName: FilterGroupName);
                ImportWireframesOption = new BoolOptionModel(ImportExportModel, "Wireframes", true, groupName: FilterGroupName);
                SearchDirectoriesOption = new FolderPathOptionModel(ImportExportModel, SearchDirectoriesOptionName, true, AssembliesGroupName, 1, true, false);
                RecursiveDirectorySearchOption = new BoolOptionModel(ImportExportModel, RecursiveDirectorySearchOptionName, true, groupName: AssembliesGroupName, orderNumberInsideGroup: 2);
                // No groupName is given, so this option gets whatever group BoolOptionModel uses
                // by default.
                EmbeddedTessellationOption = new BoolOptionModel(ImportExportModel, "EmbeddedTessellation", true);

                // Runs after the derived options exist and inside the same guard, so a repeat call
                // skips both the derived and the base setup.
                base.InitializeOptions();
            }
        }

        #endregion

        /// <summary>
        /// Passes the fixed format name "Inventor" to the base along with the import model and the
        /// settings wrapper.
        /// </summary>
        public InventorOptionsModel(InventorImportModel inventorImportModel, ISettingsWrapper settings)
            : base(inventorImportModel, "Inventor", settings)
        {
        }
    }
}
