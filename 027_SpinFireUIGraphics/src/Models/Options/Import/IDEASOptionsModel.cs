/*
 * Adds the Ideas import settings on top of its base class's options. These are attribute,
 * hidden-object and wireframe filters, a configuration choice, and a search-directory path with a
 * recursion flag. Each property forwards to the Value of a private option model. InitializeOptions
 * builds these models once, before handing on to the base initializer. GetOptions appends them to
 * the base list, then sorts and caches it.
 */
using System.Collections.Generic;
using SpinFire.Common.Interfaces;
using SpinFire.Graphics.Models.Import;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options;
using SpinFire.IO.Options.Import;
using SpinFire.UI.Graphics.Models.Import;
using IDEASImportModel = SpinFire.UI.Graphics.Models.Import.IDEASImportModel;

namespace SpinFire.UI.Graphics.Models.Options.Import
{
    public class IDEASOptionsModel : ExchangeImportWithBRepAndPMIOptionsModel
    {
        #region Options

        /// <summary>
        /// Each option field is null until InitializeOptions has run, and the properties
        /// dereference them without a check.
        /// </summary>
        private BoolOptionModel importAttributes;

        private BoolOptionModel importHidden;

        private BoolOptionModel importWireframes;

        private ConfigurationOptionModel configuration;

        private FolderPathOptionModel searchDirectories;

        private BoolOptionModel recursiveSearch;

        #endregion
        #region Properties

        public bool ImportAttributes
        {
            get { return importAttributes.Value; }
            set { importAttributes.Value = value; }
        }

        public bool ImportHiddenObjects
        {
            get { return importHidden.Value; }
            set { importHidden.Value = value; }
        }

        public bool ImportWireframes
        {
            get { return importWireframes.Value; }
            set { importWireframes.Value = value; }
        }

        public ConfigurationTypes Configuration
        {
            get { return configuration.Value; }
            set { configuration.Value = value; }
        }

        /// <summary>
        /// The property holds the path value as a single string.
        /// </summary>
        public string SearchDirectories
        {
            get { return searchDirectories.Value; }
            set { searchDirectories.Value = value; }
        }

        public bool RecursiveDirectorySearch
        {
            get { return recursiveSearch.Value; }
            set { recursiveSearch.Value = value; }
        }

        #endregion
        #region Methods

        public override List<OptionModel> GetOptions()
        {
            if (OptionModels == null)
            {
                // Must precede the Adds, because the fields are null until InitializeOptions has
                // run.
                OptionModels = base.GetOptions();
                OptionModels.Add(configuration);
                OptionModels.Add(importAttributes);
                OptionModels.Add(importHidden);
                OptionModels.Add(importWireframes);
                OptionModels.Add(searchDirectories);
                OptionModels.Add(recursiveSearch);
                OptionModels = SortOptions(OptionModels);
            }
            return OptionModels;
        }

        public override void InitializeOptions()
        {
            if (!AreOptionsInitialized)
            {
                // The filter flags use the option names "Attributes", "HiddenObjects" and
                // "Wireframes", the same names the IFC model uses.
                importAttributes = new BoolOptionModel(ImportExportModel, "Attributes", true, null, 0, 0, FilterGroupName);
                // The cast throws InvalidCastException if ImportExportModel is not an
                // ExchangeImportModel. The configuration choice sits in the General group, with
                // MiscGroupName as a further argument.
                configuration = new ConfigurationOptionModel((ExchangeImportModel)ImportExportModel, GeneralGroupName, MiscGroupName);
                importHidden = new BoolOptionModel(ImportExportModel, "HiddenObjects", true, null, 0, 0, FilterGroupName);
                importWireframes = new BoolOptionModel(ImportExportModel, "Wireframes", true, null, 0, 0, FilterGroupName);
                // FolderPathOptionModel takes its group name before its numbers, unlike the bool
                // options. The recursion flag joins it in the Assemblies group.
                searchDirectories = new FolderPathOptionModel(ImportExportModel, SearchDirectoriesOptionName, true, AssembliesGroupName, 1, true, false);
                recursiveSearch = new BoolOptionModel(ImportExportModel, RecursiveDirectorySearchOptionName, true, null, 0, 2, AssembliesGroupName);

                // Runs after this class's own fields exist, so the inherited options are built
                // second.
                base.InitializeOptions();
            }
        }

        #endregion
        #region Constructors

        /// <summary>
        /// "Ideas" is the name the base uses for resource lookups.
        /// </summary>
        public IDEASOptionsModel(IDEASImportModel ideasImportModel, ISettingsWrapper settings) : base(ideasImportModel, "Ideas", settings)
        { }

        #endregion
    }
}
