/*
 * Holds the STEP import options on top of the B-rep and PMI options of its base class.
 * InitializeOptions creates the option models lazily, guarded by AreOptionsInitialized, and they
 * must exist before GetOptions runs, because GetOptions adds the fields as they stand. GetOptions
 * builds the combined list once, sorts it and caches it in OptionModels, and later calls return
 * that same list. The typed properties read and write the values of these option models, so they
 * also need InitializeOptions to have run.
 */
using System.Collections.Generic;
using SpinFire.Common.Interfaces;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Import;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options;
using SpinFire.IO.Options.Import;
using SpinFire.UI.Graphics.Models.Import;
using STEPField = SpinFire.IO.Options.Import.STEPField;
using STEPImportModel = SpinFire.UI.Graphics.Models.Import.STEPImportModel;

namespace SpinFire.UI.Graphics.Models.Options.Import
{
    public class STEPOptionsModel : ExchangeImportWithBRepAndPMIOptionsModel
    {
        /// <summary>
        /// Every option field below is assigned only inside InitializeOptions, never in the
        /// constructor.
        /// </summary>
        private BoolOptionModel _randomColorsOptionModel;
        private BoolOptionModel _importAttributesOptionModel;
        private ConstructionAndReferencesOptionModel _importConstructionAndReferencesOptionModel;
        private BoolOptionModel _importHiddenOptionModel;
        private BoolOptionModel _importWireframesOptionModel;
        private BoolOptionModel _firstColorPreferenceOptionModel;
        private BoolOptionModel _orientationHealingOptionModel;
        private BoolOptionModel _shellBasedSurfaceModelSplittingOptionModel;
        private STEPFieldOptionModel _stepFieldOptionModel;
        private FolderPathOptionModel _searchDirectoriesOptionModel;
        private BoolOptionModel _recursiveDirectorySearchOptionModel;
        private BoolOptionModel _validationPropertiesOptionModel;

        public bool RandomColors
        {
            get { return this._randomColorsOptionModel.Value; }
            set { this._randomColorsOptionModel.Value = value; }
        }

        public bool ImportAttributes
        {
            get { return this._importAttributesOptionModel.Value; }
            set { this._importAttributesOptionModel.Value = value; }
        }

        public ConstructionAndReferences ImportConstructionAndReferences
        {
            get { return this._importConstructionAndReferencesOptionModel.Value; }
            set { this._importConstructionAndReferencesOptionModel.Value = value; }
        }

        public bool ImportHiddenObjects
        {
            get { return this._importHiddenOptionModel.Value; }
            set { this._importHiddenOptionModel.Value = value; }
        }

        public bool ImportWireframes
        {
            get { return this._importWireframesOptionModel.Value; }
            set { this._importWireframesOptionModel.Value = value; }
        }

        public bool FirstColorPreference
        {
            get { return this._firstColorPreferenceOptionModel.Value; }
            set { this._firstColorPreferenceOptionModel.Value = value; }
        }

        public bool OrientationHealing
        {
            get { return this._orientationHealingOptionModel.Value; }
            set { this._orientationHealingOptionModel.Value = value; }
        }

        public bool ShellBasedSurfaceModelSplitting
        {
            get { return this._shellBasedSurfaceModelSplittingOptionModel.Value; }
            set { this._shellBasedSurfaceModelSplittingOptionModel.Value = value; }
        }

        /// <summary>
        /// Field uses the STEPField type from the IO options namespace, as chosen by the using
        /// alias at the top.
        /// </summary>
        public STEPField Field
        {
            get { return this._stepFieldOptionModel.Value; }
            set { this._stepFieldOptionModel.Value = value; }
        }

        public string SearchDirectories
        {
            get { return this._searchDirectoriesOptionModel.Value; }
            set { this._searchDirectoriesOptionModel.Value = value; }
        }

        public bool RecursiveDirectorySearch
        {
            get { return this._recursiveDirectorySearchOptionModel.Value; }
            set { this._recursiveDirectorySearchOptionModel.Value = value; }
        }

        public bool ValidationProperties
        {
            get { return this._validationPropertiesOptionModel.Value; }
            set { this._validationPropertiesOptionModel.Value = value; }
        }

        /// <summary>
        /// The null check on OptionModels makes the list a one-time build. Once the list is cached,
        /// option models created afterward are not picked up unless OptionModels is cleared.
        /// </summary>
        public override List<OptionModel> GetOptions()
        {
            if (this.OptionModels == null)
            {
                // The base entries come first and the STEP options are appended after them. The
                // order returned is whatever SortOptions produces, not this sequence.
                List<OptionModel> options = base.GetOptions();
                options.Add(this._firstColorPreferenceOptionModel);
                options.Add(this._orientationHealingOptionModel);
                options.Add(_shellBasedSurfaceModelSplittingOptionModel);
                options.Add(_stepFieldOptionModel);
                options.Add(this._importAttributesOptionModel);
                options.Add(this._importConstructionAndReferencesOptionModel);
                options.Add(this._importHiddenOptionModel);
                options.Add(this._importWireframesOptionModel);
                options.Add(this._searchDirectoriesOptionModel);
                options.Add(this._recursiveDirectorySearchOptionModel);
                options.Add(this._validationPropertiesOptionModel);
                options.Add(this._randomColorsOptionModel);
                this.OptionModels = ImportExportOptionsModel.SortOptions(options);
            }

            return this.OptionModels;
        }

        public override void InitializeOptions()
        {
            // Nothing is done when AreOptionsInitialized is already true. Otherwise the STEP
            // fields are all assigned before base.InitializeOptions runs at the end of the block.
            if (!AreOptionsInitialized)
            {
                // Attributes, hidden objects and wireframes share the same argument pattern and
                // are placed in the filter group.
                this._importAttributesOptionModel = new BoolOptionModel(
                    this.ImportExportModel,
                    "Attributes",
                    true, null, 0, 0,
                    ExchangeImportOptionsModel.FilterGroupName,
                    null);

                // The cast requires ImportExportModel to be an ExchangeImportModel; any other type
                // throws InvalidCastException here.
                this._importConstructionAndReferencesOptionModel = new ConstructionAndReferencesOptionModel(
                    (ExchangeImportModel)this.ImportExportModel,
                    FilterGroupName,
                    null);

                // Created with only a name and true, so unlike the filter options around it, it
                // gets no group arguments.
                this._firstColorPreferenceOptionModel = new BoolOptionModel(
                    ImportExportModel,
                    "FirstColorPreference",true
                    );

                this._importHiddenOptionModel = new BoolOptionModel(
                    this.ImportExportModel,
                    "HiddenObjects",
                    true, null, 0, 0,
                    ExchangeImportOptionsModel.FilterGroupName,
                    null);

                this._importWireframesOptionModel = new BoolOptionModel(
                    this.ImportExportModel,
                    "Wireframes",
                    true, null, 0, 0,
                    ExchangeImportOptionsModel.FilterGroupName,
                    null);

                // Orientation healing, shell splitting and validation properties are created with
                // just the model and a name, and take the constructor's remaining defaults.
                this._orientationHealingOptionModel = new BoolOptionModel(
                    this.ImportExportModel,
                    "OrientationHealing"
                    );
                this._shellBasedSurfaceModelSplittingOptionModel = new BoolOptionModel(
                    this.ImportExportModel,
                    "ShellBasedSurfaceModelSplitting"
                    );

                // This cast is narrower than the one above: the import model must be the UI
                // STEPImportModel, which is the same type the constructor accepts.
                this._stepFieldOptionModel = new STEPFieldOptionModel((STEPImportModel)this.ImportExportModel, null);
                // The search-directories option and the recursive-search option below both go in
                // AssembliesGroupName.
                this._searchDirectoriesOptionModel = new FolderPathOptionModel(ImportExportModel, SearchDirectoriesOptionName, true, AssembliesGroupName, 1, true, false);
                this._recursiveDirectorySearchOptionModel = new BoolOptionModel(
                    ImportExportModel,
                    RecursiveDirectorySearchOptionName,
                    true, null, 0, 2,
                    AssembliesGroupName,
                    null);
                this._validationPropertiesOptionModel = new BoolOptionModel(
                    ImportExportModel,
                    "ValidationProperties"
                    );

                // Random colors is placed under GeneralGroupName with MiscGroupName as the further
                // grouping argument, the same pattern the STL options use.
                this._randomColorsOptionModel = new BoolOptionModel(
                    ImportExportModel,
                    RandomColorsOptionName,
                    true, null, 0, 0,
                    GeneralGroupName,
                    MiscGroupName);
                base.InitializeOptions();
            }
        }

        /// <summary>
        /// Passes the STEP name to the base. No option model is created here, so InitializeOptions
        /// must be called before the properties or GetOptions are used.
        /// </summary>
        public STEPOptionsModel(STEPImportModel stepImportModel, ISettingsWrapper settings) : base(stepImportModel,
            "STEP", settings)
        {
        }
    }
}
