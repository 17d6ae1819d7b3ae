namespace SpinFire.Graphics.Models.Export
{
    #region Using Statements

    using static HPS.Exchange;
    using Options;
    using SpinFire.Common.Interfaces;
    using System;
    using System.ComponentModel;
    using SpinFire.IO;
    using System.Threading;
    using SpinFire.IO.Options.Export;

    #endregion
    /// <summary> This model holds all of the information that is needed to perform an export of a 
    /// GlTF (*.gltf, *.glb) file. </summary>
    public class GlTFExportModel : ExchangeExportModel
    {
        private string _filePath;

        /// <summary>The options used for the export.</summary>
        /// <value>the importer/exporter options.</value>
        public GlTFOptions Options { get; protected set; }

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

            
            // The format is chosen from the path: ".glb" in any case gives binary, and every other
            // name gives ASCII glTF.
            var options = ExportGLTFOptionsKit.GetDefault()
                .SetAscii(!SaveFilePath.ToLowerInvariant().EndsWith(".glb"));

            if (cancellationToken.IsCancellationRequested)
            {
                return false;
            }

            try
            {
                // Only HPS.IOException becomes a false result; anything else propagates.
                File.ExportGLTF(graphics3DModel.GetExchangeCADModel(Options.OnlyVisible), SaveFilePath, options);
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

        /// <summary> Initializes a new instance of the <see cref="GlTFExportModel" /> class.</summary>
        /// <param name="filePath">Full pathname of the file.</param>
        /// <param name="glTFOptions">The gl Transmission Format options.</param>
        public GlTFExportModel(string filePath, GlTFOptions glTFOptions)
            :base("GlTF", new ImportExportOptionsModel(
                "GlTF", GetSettings(glTFOptions ?? new GlTFOptions())))
        {
            Options = glTFOptions ?? new GlTFOptions();
            _filePath = filePath;
            DisplayName = GlTFName;
            ExportModelType = ExportModelType.GlTF;
        }
    }
}
