/*
 * Adds to ImportOptionsModel the options shared by exchange-based imports: solid and surface
 * filters, three performance switches and a plain FilePath string. Protected name constants let
 * subclasses reuse the same option names. InitializeOptions creates the five option models before
 * running the base initializer. GetOptions appends them to the base list once, sorts the list and
 * caches it in OptionModels. Every option property dereferences its field, so InitializeOptions
 * has to run before those properties or GetOptions are used.
 */
using Colors = System.Windows.Media.Colors;
using SpinFire.Common.Interfaces;
using SpinFire.Graphics.Models.Import;
using SpinFire.Graphics.Models.Options;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using SpinFire.UI.Graphics.Models.Import;

namespace SpinFire.UI.Graphics.Models.Options.Import
{
    public class ExchangeImportOptionsModel:
        ImportOptionsModel
    {
        #region Option Names

        /// <summary>
        /// These protected names are shared with subclasses. None of them is used by the options
        /// built in this class, which pass literal names instead.
        /// </summary>
        protected const string ActiveFilterOptionName = "ActiveFilter";
        protected const string CheckForMissingPartsOptionName = "CheckForMissingParts";
        protected const string DefaultUnitsOptionName = "DefaultUnits";
        protected const string RandomColorsOptionName = "RandomColors";
        protected const string RecursiveDirectorySearchOptionName = "RecursiveDirectorySearch";
        protected const string SearchDirectoriesOptionName = "SearchDirectories";
        #endregion

        #region Member Variables

        private SpinFire.Graphics.Models.Options.BoolOptionModel _importSolids;
        private SpinFire.Graphics.Models.Options.BoolOptionModel _importSurfaces;
        private SpinFire.Graphics.Models.Options.BoolOptionModel _preventThumbnailCreation;
        private SpinFire.Graphics.Models.Options.BoolOptionModel _loadSurfacesOnDemand;
        private SpinFire.Graphics.Models.Options.BoolOptionModel _staticModel;
        /// <summary>
        /// _filePath is an ordinary field, not an option model. It never enters the GetOptions list
        /// and needs no initialization.
        /// </summary>
        private string _filePath;
        #endregion

        #region Public Properties

        public string FilePath
        {
            get => _filePath;
            set => _filePath = value;
        }

        public bool ImportSolids
        {
            get => _importSolids.Value;
            set => _importSolids.Value = value;
        }

        /// <summary>
        /// ImportOpenShells is backed by the option named "Surfaces". Search for both names when
        /// tracing this setting.
        /// </summary>
        public bool ImportOpenShells
        {
            get => _importSurfaces.Value;
            set => _importSurfaces.Value = value;
        }

        public bool PreventThumbnailCreation
        {
            get => _preventThumbnailCreation.Value;
            set => _preventThumbnailCreation.Value = value;
        }
        
        public bool LoadSurfacesOnDemand
        {
            get => _loadSurfacesOnDemand.Value;
            set => _loadSurfacesOnDemand.Value = value;
        }

        public bool StaticModelEnabled
        {
            get => _staticModel.Value;
            set => _staticModel.Value = value;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// These five models are added to the list from base.GetOptions, the list goes through
        /// SortOptions, and the result is cached. When a subclass calls in while OptionModels is
        /// still null, this level fills the cache and returns it. The subclass then extends that
        /// returned list and overwrites the cache with its own sorted result.
        /// </summary>
        public override List<SpinFire.Graphics.Models.Options.OptionModel> GetOptions()
        {
            if (this.OptionModels == null)
            {
                List<SpinFire.Graphics.Models.Options.OptionModel> options = base.GetOptions();

                options.Add(_importSolids);
                options.Add(_importSurfaces);
                options.Add(_preventThumbnailCreation);
                options.Add(_loadSurfacesOnDemand);
                options.Add(_staticModel);

                this.OptionModels = SortOptions(options);
            }

            return OptionModels;
        }

        public override void InitializeOptions()
        {
            // The guard keeps repeated calls from replacing option objects that the properties and
            // the cached list already refer to.
            if (!this.AreOptionsInitialized)
            {
                // Solids and surfaces go in FilterGroupName. The three models after them go in
                // PerformanceGroupName, all with group number and in-group order 0.
                _importSolids = new SpinFire.Graphics.Models.Options.BoolOptionModel(ImportExportModel,
                                    "Solids",
                                    true,
                                    null,
                                    groupNumber: 0,
                                    orderNumberInsideGroup: 0,
                                    groupName: FilterGroupName);
                _importSurfaces = new SpinFire.Graphics.Models.Options.BoolOptionModel(ImportExportModel,
                                    "Surfaces",
                                    true,
                                    null,
                                    groupNumber: 0,
                                    orderNumberInsideGroup: 0,
                                    groupName: FilterGroupName);
                _staticModel = new SpinFire.Graphics.Models.Options.BoolOptionModel(ImportExportModel,
                                    "StaticModelEnabled",
                                    true,
                                    null,
                                    groupNumber: 0,
                                    orderNumberInsideGroup: 0,
                                    groupName: PerformanceGroupName);
                _preventThumbnailCreation = new SpinFire.Graphics.Models.Options.BoolOptionModel(ImportExportModel,
                                    "PreventThumbnailCreation",
                                    true,
                                    null,
                                    groupNumber: 0,
                                    orderNumberInsideGroup: 0,
                                    groupName: PerformanceGroupName);
                _loadSurfacesOnDemand = new SpinFire.Graphics.Models.Options.BoolOptionModel(ImportExportModel,
                                    "LoadSurfacesOnDemand",
                                    true,
                                    null,
                                    groupNumber: 0,
                                    orderNumberInsideGroup: 0,
                                    groupName: PerformanceGroupName);
                // The base initializer runs only after all five of this class's models exist.
                base.InitializeOptions();
            }
        }

        /// <summary>
        /// The name argument passes through unchanged, and each subclass supplies its own, for
        /// example "COLLADA". The model must be an ExchangeImportModel.
        /// </summary>
        public ExchangeImportOptionsModel(
            ExchangeImportModel exchangeImportModel,
            string name,
            ISettingsWrapper settings
            ) : base(exchangeImportModel, name, settings)
        {
        }
        #endregion
    }
}
