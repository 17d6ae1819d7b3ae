namespace SpinFire.Graphics.Models.Import
{
    #region Using Statements

    using static HPS.Exchange;
    using Interfaces;
    using Options;
    using SpinFire.Common.Interfaces;
    using System.Collections.Generic;
    using SpinFire.IO;
    using SpinFire.IO.Options.Import;

    #endregion
    /// <summary> This model holds all of the information that is needed to perform an import of a 
    /// STEP (*.stp,*.step) file. </summary>
    public class STEPImportModel : ExchangeImportWithBRepAndPMIModel, IRandomColors, IImportHiddenObjects, IImportWireframes
    {
        private readonly STEPOptions _stepOptions;

        /// <summary>The options for this import. Shared between import model and options model.</summary>
        public STEPOptions Options => _stepOptions;

        /// <summary> Gets or sets whether to import solids as random colors.</summary>
        /// <value> The import as random instanced graphics flag.</value>
        public bool RandomColors 
        {
            get => Options.RandomColors;
            set => Options.RandomColors = value;
        }

        /// <summary> Gets or sets whether to import hidden objects.</summary>
        /// <value> The import hidden objects flag.</value>
        public bool ImportHiddenObjects 
        {
            get => Options.HiddenObjects;
            set => Options.HiddenObjects = value;
        }

        /// <summary> Gets or sets whether to import wireframes.</summary>
        /// <value> The import wireframes flag.</value>
        public bool ImportWireframes 
        {
            get => Options.Wireframes;
            set => Options.Wireframes = value;
        }

        /// <summary> Gets or sets whether to check for validation properties.</summary>
        /// <value> The check validation properties flag.</value>
        public bool ValidationProperties 
        {
            get => Options.ValidationProperties;
            set => Options.ValidationProperties = value;
        }

        /// <summary>Gets and sets whether construction and references are imported.</summary>
        /// <value>the import construction and references flag.</value>
        public override ConstructionAndReferences ImportConstructionAndReferences
        {
            get => Options.ConstructionAndReferences;
            set => Options.ConstructionAndReferences = value;
        }

        /// <summary>Creates and returns the HPS Import Options Kit based on the settings in
        /// this STEP import file model. </summary>
        /// <returns>the import kit.</returns>
        public override ImportOptionsKit GetImportOptionsKit()
        {
            ImportOptionsKit importOptionsKit = base.GetImportOptionsKit()
                .SetAttributes(_stepOptions.Attributes)
                .SetConstructionAndReferences(ImportConstructionAndReferences != 0)
                .SetSTEPFirstColorPreference(Options.FirstColorPreference)
                .SetSTEPOrientationHealing(Options.OrientationHealing)
                .SetSTEPShellBasedSurfaceModelSplitting(Options.ShellBasedSurfaceModelSplitting)
                .SetSTEPNamePreference(Options.Field)
                .SetHiddenObjects(ImportHiddenObjects)
                .SetWireframes(ImportWireframes)
                .SetSTEPValidationProperties(ValidationProperties);

            // Search directories are added after the chained setters so they go into the same kit
            // that is returned.
            SetSearchDirectories(_stepOptions.SearchDirectories, importOptionsKit,
                _stepOptions.RecursiveDirectorySearch);

            return importOptionsKit;
        }

        public override void UpdateOptionModel(OptionModel changedOptionModel)
        {
            base.UpdateOptionModel(changedOptionModel);
            // The shared options are refreshed from the changed option model after the base
            // update, keeping properties and settings in step.
            UpdateOptions(Options);
        }

        /// <summary>Makes a copy of these settings.</summary>
        /// <returns>the copy.</returns>
        public override ImportModel Copy()
        {
            return Copy(new STEPImportModel());
        }

        /// <summary> Initializes a new instance of the <see cref="STEPImportModel" /> class.</summary>
        /// <param name="stepOptions">The STEP options.</param>
        public STEPImportModel(STEPOptions stepOptions)
            : base("STEP", stepOptions,
                new ImportExportOptionsModel("STEP", GetSettings(stepOptions)))
        {
            DisplayName = STEPName;
            ContentTypes = new List<ZetaLongPaths.ZlpContentType> {ZetaLongPaths.ZlpContentType.STEP};
            Extensions = ".stp, .step, .stpz, .stp.z";
            // The dot in "stp.z" is escaped so only a literal ".stp.z" suffix matches; an
            // unescaped dot would also accept names like "fileXstpYz".
            ExtensionRegexPattern = @"\.(stp|step|stpz|stp\.z)$";
            // Stored by reference; the same instance is also handed to the base and to the option
            // model.
            _stepOptions = stepOptions;
        }

        /// <summary>Initializes a new instance of the <see cref="STEPImportModel" /> class.</summary>
        public STEPImportModel()
            : this(new STEPOptions())
        {

        }
    }
}
