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
    /// VRML (*.wrl, *.vrml) file. </summary>
    public class VRMLImportModel : ExchangeImportModel, IImportWireframes
    {
        private readonly VRMLOptions _vrmlOptions;

        /// <summary>The options for this import. Shared between import model and options model.</summary>
        public new VRMLOptions Options => _vrmlOptions;

        /// <summary> Gets or sets whether to import wireframes.</summary>
        /// <value> The import wireframes flag.</value>
        public bool ImportWireframes 
        {
            get => Options.Wireframes;
            set => Options.Wireframes = value;
        }

        /// <summary>Creates and returns the HPS Import Options Kit based on the settings in
        /// this VRML import file model. </summary>
        /// <returns>the import kit.</returns>
        public override ImportOptionsKit GetImportOptionsKit()
        {
            // Default units and wireframes are the only settings added to the base kit.
            return base.GetImportOptionsKit()
                .SetDefaultUnits(Options.DefaultUnits)
                .SetWireframes(ImportWireframes);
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
            return Copy(new VRMLImportModel());
        }

        /// <summary> Initializes a new instance of the <see cref="VRMLImportModel" /> class.</summary>
        /// <param name="vrmlOptions">The VRML options.</param>
        public VRMLImportModel(VRMLOptions vrmlOptions) 
            : base("Vrml", vrmlOptions, 
                new ImportExportOptionsModel("Vrml", GetSettings(vrmlOptions)))
        {
            DisplayName = "VRML";
            ContentTypes = new List<ZetaLongPaths.ZlpContentType>{ZetaLongPaths.ZlpContentType.VRML};
            Extensions = ".wrl, .vrml";
            ExtensionRegexPattern = @"\.(wrl|vrml)$";
            // Stored by reference, shared with the base and the option model.
            _vrmlOptions = vrmlOptions;
        }

        /// <summary>Initializes a new instance of the <see cref="VRMLImportModel" /> class.</summary>
        public VRMLImportModel()
            :this(new VRMLOptions())
        {

        }
    }
}
