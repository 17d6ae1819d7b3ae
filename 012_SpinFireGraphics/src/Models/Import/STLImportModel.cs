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
    /// STL (*.stl) file. </summary>
    public class STLImportModel : ExchangeImportModel, IRandomColors
    {
        private readonly STLOptions _stlOptions;

        /// <summary>The options for this import. Shared between import model and options model.</summary>
        public new STLOptions Options => _stlOptions;

        /// <summary> Gets or sets whether to import as a random instanced graphics object.</summary>
        /// <value> The import as random instanced graphics flag.</value>
        public bool RandomColors 
        {
            get => Options.RandomColors;
            set => Options.RandomColors = value;
        }

        /// <summary> Gets or sets whether missing edges should be generated.</summary>
        /// <value> The generate missing edges flag.</value>
        public bool GenerateMissingEdges 
        {
            get => Options.GenerateMissingEdges;
            set => Options.GenerateMissingEdges = value;
        }
        
        /// <summary>Creates and returns the HPS Import Options Kit based on the settings in
        /// this STL import file model. </summary>
        /// <returns>the import kit.</returns>
        public override ImportOptionsKit GetImportOptionsKit()
        {
            // Only default units are passed on; RandomColors and GenerateMissingEdges are not
            // written into this kit.
            return base.GetImportOptionsKit()
                .SetDefaultUnits(Options.DefaultUnits);
        }

        public override void UpdateOptionModel(OptionModel changedOptionModel)
        {
            base.UpdateOptionModel(changedOptionModel);
            // Refreshes the shared options after the base has applied the change.
            UpdateOptions(Options);
        }

        /// <summary>Makes a copy of these settings.</summary>
        /// <returns>the copy.</returns>
        public override ImportModel Copy()
        {
            return Copy(new STLImportModel());
        }

        /// <summary> Initializes a new instance of the <see cref="STLImportModel" /> class.</summary>
        /// <param name="stlOptions">The STL options.</param>
        public STLImportModel(STLOptions stlOptions)
            : base("STL", stlOptions, 
                new ImportExportOptionsModel("STL", GetSettings(stlOptions)))
        {
            DisplayName = "Stereo Lithography (STL)";
            ContentTypes = new List<ZetaLongPaths.ZlpContentType> {ZetaLongPaths.ZlpContentType.STL};
            Extensions = ".stl";
            ExtensionRegexPattern = @"\.(stl)$";
            // Stored by reference, shared with the base and the option model.
            _stlOptions = stlOptions;
        }

        /// <summary>Initializes a new instance of the <see cref="STLImportModel" /> class.</summary>
        public STLImportModel()
            : this(new STLOptions())
        {

        }
    }
}
