namespace SpinFire.Graphics.Models.Export
{
    #region Using Statements

    using static HPS.Exchange;
    using Options;
    using SpinFire.Common.Interfaces;
    using System.ComponentModel;
    using SpinFire.IO;
    using System.Threading;
    using SpinFire.IO.Options.Export;

    #endregion
    /// <summary> This model holds all of the information that is needed to perform an export of a 
    /// FBX (*.fbx) file. </summary>
    public class FBXExportModel : ExchangeExportModel
    {
        private string _filePath;

        /// <summary>The options used for the export.</summary>
        /// <value> The FBX options.</value>
        public FBXOptions Options { get; protected set; }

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
            set =>  _filePath = value;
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
            // The kit is built before the cancellation check, so a cancelled request still creates
            // it but writes no file.
            var options = ExportFBXOptionsKit.GetDefault()
                .SetAscii(!Options.Binary);

            if (cancellationToken.IsCancellationRequested)
            {
                return false;
            }

            try
            {
                // Only HPS.IOException is turned into a false result; other exceptions reach the
                // caller.
                File.ExportFBX(graphics3DModel.GetExchangeCADModel(Options.OnlyVisible), SaveFilePath, options);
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

        /// <summary> Initializes a new instance of the <see cref="FBXExportModel" /> class.</summary>
        /// <param name="filePath">Full pathname of the file.</param>
        /// <param name="fbxOptions">The FBX options.</param>
        public FBXExportModel(string filePath, FBXOptions fbxOptions)
            :base("FBX", new ImportExportOptionsModel(
                "Vrml", GetSettings(fbxOptions ?? new FBXOptions())))
        {
            Options = fbxOptions ?? new FBXOptions();
            _filePath = filePath;
            DisplayName = FBXName;
            ExportModelType = ExportModelType.FBX;
        }
    }
}
