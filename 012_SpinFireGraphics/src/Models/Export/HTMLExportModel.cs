namespace SpinFire.Graphics.Models.Export
{
    #region Using Statements

    using static HPS.Exchange;
    using Options;
    using SpinFire.Common.Interfaces;
    using System;
    using ZetaLongPaths;
    using System.ComponentModel;
    using System.IO;
    using SpinFire.IO;
    using System.Threading;
    using static HPS.Publish;
    using System.Windows;
    using SpinFire.IO.Options.Export;

    #endregion
    /// <summary> This model holds all of the information that is needed to perform an export of a 
    /// HTML (*.htm, *.html) file. </summary>
    public class HTMLExportModel : ExchangeExportModel
    {
        private string _filePath;

        /// <summary>The options used for the export.</summary>
        /// <value>the importer/exporter options.</value>
        public HTMLOptions Options { get; protected set; }

        /// <summary> Gets or sets the only visible flag. If true then only the visible nodes
        /// will be exported.</summary>
        /// <value> The only visible flag.</value>
        public override bool OnlyVisible
        {
            get => Options.OnlyVisible;
            set => Options.OnlyVisible = value;
        }

        /// <summary> Gets or sets the save file name (path).</summary>
        /// <value> The save file name.</value>
        public override string SaveFilePath
        {
            get => _filePath;
            set => _filePath = value;
        }

        /// <summary>Exports the file.</summary>
        /// <param name="graphics3DModel">The 3D graphics model.</param>
        /// <param name="errorMessage"> out the error message (if any).</param>
        /// <param name="cancellationToken">the cancellation state.</param>
        /// <returns> true if it succeeds, false if it fails.</returns>
        public override bool ExportFile(Graphics3DModel graphics3DModel, out string errorMessage, 
            CancellationToken cancellationToken = default)
        {
            errorMessage = string.Empty;

            // A null model skips this check but then fails at the export call, which dereferences
            // it outside the catch.
            if (graphics3DModel != null &&
                !graphics3DModel.AreThereAnySelectedPartsToExport(Options.OnlyVisible))
            {
                // ToString on the lookup result throws if the resource key is not found.
                errorMessage = Application.Current.TryFindResource(
                        "NoItemsSelectedForExport")
                    .ToString();

                return false;
            }

            if (cancellationToken.IsCancellationRequested)
            {
                return false;
            }

            // The template is resolved against the application base directory, not the current
            // directory.
            var htmlTemplatePath = ZlpPathHelper.Combine(AppDomain.CurrentDomain.BaseDirectory,
                @"Resources/HTMLExportTemplate.html");

            if (!System.IO.File.Exists(htmlTemplatePath))
            {
                errorMessage = @"HTML Template file is missing at " + htmlTemplatePath + @".";
                return false;
            }

            // Cancellation is checked again after the file-system check and before the export
            // starts.
            if (cancellationToken.IsCancellationRequested)
            {
                return false;
            }

            try
            {
                // Only HPS.IOException is caught; other failures reach the caller.
                HPS.Publish.File.ExportHTML(graphics3DModel.GetExchangeCADModel(Options.OnlyVisible), SaveFilePath, htmlTemplatePath, true);
            }
            catch (HPS.IOException ex)
            {
                errorMessage = ex.Message;
                return false;
            }

            return true;
        }

        public override void UpdateOptionModel(OptionModel changedOptionModel)
        {
            base.UpdateOptionModel(changedOptionModel);
            UpdateOptions(Options);
        }

        /// <summary> Initializes a new instance of the <see cref="HTMLExportModel" /> class.</summary>
        /// <param name="filePath">The full pathname of the file.</param>
        /// <param name="htmlOptions">Options for controlling the HTML.</param>
        public HTMLExportModel(string filePath, HTMLOptions htmlOptions)
            : base("HTML", new ImportExportOptionsModel(
                "HTML", GetSettings(htmlOptions ?? new HTMLOptions())))
        {
            Options = htmlOptions ?? new HTMLOptions();
            _filePath = filePath;
            DisplayName = HTMLName;
            ExportModelType = ExportModelType.HTML;
        }
    }
}
