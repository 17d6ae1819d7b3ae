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
    /// VDAFS (*.vda) file. </summary>
    public class VDAFSImportModel : ExchangeImportWithBRepModel, IImportWireframes
    {
        private readonly VDAFSOptions _vdafsOptions;

        /// <summary>The options for this import. Shared between import model and options model.</summary>
        public new VDAFSOptions Options => _vdafsOptions;

        /// <summary> Gets or sets whether to import wireframes.</summary>
        /// <value> The import wireframes flag.</value>
        public bool ImportWireframes 
        {
            get => Options.Wireframes;
            set => Options.Wireframes = value;
        }

        public override ImportOptionsKit GetImportOptionsKit()
        {
            // Wireframes is the only setting this format adds to the base kit.
            return base.GetImportOptionsKit()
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
            return Copy(new VDAFSImportModel());
        }

        /// <summary> Initializes a new instance of the <see cref="VDAFSImportModel" /> class.</summary>
        /// <param name="vdaFSOptions">The VDAFS options.</param>
        public VDAFSImportModel(VDAFSOptions vdaFSOptions)
            : base("VdaFs", vdaFSOptions, 
                new ImportExportOptionsModel("VdaFs", GetSettings(vdaFSOptions)))
        {
            DisplayName = "VDA-FS";
            ContentTypes = new List<ZetaLongPaths.ZlpContentType> {ZetaLongPaths.ZlpContentType.VDAFS};
            Extensions = ".vda";
            ExtensionRegexPattern = @"\.(vda)$";
            // Stored by reference, shared with the base and the option model.
            _vdafsOptions = vdaFSOptions;
        }

        /// <summary>Initializes a new instance of the <see cref="VDAFSImportModel" /> class.</summary>
        public VDAFSImportModel()
            :this(new VDAFSOptions())
        {

        }
    }
}
