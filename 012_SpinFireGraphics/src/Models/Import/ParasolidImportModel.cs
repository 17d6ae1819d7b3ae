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
    /// Parasolid (X_B, X_T, XMT_TXT, XMT) file. </summary>
    public class ParasolidImportModel : ExchangeImportWithBRepModel, IImportWireframes
    {
        private readonly ParasolidOptions _parasolidOptions;

        /// <summary>The options for this import. Shared between import model and options model.</summary>
        public ParasolidOptions Options => _parasolidOptions;

        /// <summary> Gets or sets whether to import wireframes.</summary>
        /// <value> The import wireframes flag.</value>
        public bool ImportWireframes 
        {
            get => Options.Wireframes;
            set => Options.Wireframes = value;
        }

        public override ImportOptionsKit GetImportOptionsKit()
        {
            // Parasolid sets no search directories, so only the base kit settings plus attributes
            // and wireframes apply.
            return base.GetImportOptionsKit()
                .SetAttributes(_parasolidOptions.Attributes)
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
            return Copy(new ParasolidImportModel());
        }

        /// <summary> Initializes a new instance of the <see cref="ParasolidImportModel" /> class.</summary>
        /// <param name="parasolidOptions">The parasolid options.</param>
        public ParasolidImportModel(ParasolidOptions parasolidOptions)
        :base("Parasolid", parasolidOptions,
            new ImportExportOptionsModel("Parasolid", GetSettings(parasolidOptions)))
        {
            DisplayName = ParasolidName;
            ContentTypes = new List<ZetaLongPaths.ZlpContentType> {ZetaLongPaths.ZlpContentType.Parasolid};
            Extensions = ".x_b, .x_t, .xmt, .xmt_txt";
            ExtensionRegexPattern = @"\.(x_b|x_t|xmt|xmt_txt)$";
            // Stored by reference, so the property setters above change the instance the option
            // model was built from.
            _parasolidOptions = parasolidOptions;
        }

        /// <summary>Initializes a new instance of the <see cref="ParasolidImportModel" /> class.</summary>
        public ParasolidImportModel()
            : this(new ParasolidOptions())
        {

        }
    }
}
