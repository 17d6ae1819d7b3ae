using HPS;
using static HPS.Exchange;
using SpinFire.Common.Interfaces;
using SpinFire.Common.Utilities;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Export;
using System.Threading;

namespace SpinFire.Graphics.Models.Export
{
    /// <summary>
    /// Export model for creating Parasolid export.
    /// </summary>
    public class ParasolidExportModel : ExchangeExportModel
    {
        private string _saveFilePath;

        /// <inheritdoc cref="ExportModel.SaveFilePath" />
        public override string SaveFilePath
        {
            get { return _saveFilePath; }
            set { _saveFilePath = value; }
        }

        private ParasolidOptions _options;

        /// <summary>
        /// The Options for the type of export.
        /// </summary>
        public ParasolidOptions Options
        {
            get { return _options; }
            protected set { _options = value; }
        }

        /// <summary>
        /// Specified if only visible parts should be included in the export.
        /// </summary>
        public override bool OnlyVisible
        {
            get { return Options.OnlyVisible; }
            set { Options.OnlyVisible = value; }
        }

        public override bool ExportFile(Graphics3DModel graphics3DModel, out string errorMessage, CancellationToken cancellationToken = default)
        {
            errorMessage = string.Empty;

            // Hidden objects are the inverse of OnlyVisible: when only visible parts are exported,
            // hidden objects are left out of the Parasolid file.
            ExportParasolidOptionsKit parasolidOptions = ExportParasolidOptionsKit.GetDefault()
                .SetApplication("RaldaVo Insight")
                .SetHiddenObjects(!Options.OnlyVisible)
                .SetSolidsAsFaces(Options.SolidsAsFaces)
                .SetTessellation(Options.Tessellation)
                .SetVersion(ApplicationProperties.Version.ToString());

            // Checked once, before the Exchange call; the export itself cannot be stopped once it
            // starts.
            if (cancellationToken.IsCancellationRequested)
                return false;

            try
            {
                // Only HPS.IOException becomes a false return with its message; any other
                // exception reaches the caller.
                HPS.Exchange.File.ExportParasolid(graphics3DModel.GetExchangeCADModel(Options.OnlyVisible), SaveFilePath, parasolidOptions);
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

            // Runs after the base update so the options object picks up the changed value.
            UpdateOptions(Options);
        }

        /// <summary>
        /// Parameterized constructor.
        /// </summary>
        /// <param name="filePath">The save path to export. Extension is apart of name.</param>
        /// <param name="parasolidOptions">Can be configured in the Insight User Interface or configured in the API using ParasolidOptions.</param>
        public ParasolidExportModel(string filePath, ParasolidOptions parasolidOptions) : base("Parasolid",
            new ImportExportOptionsModel("Parasolid", ImportExportModel.GetSettings(parasolidOptions ?? new ParasolidOptions())))
        {
            Options = parasolidOptions ?? new ParasolidOptions();
            _saveFilePath = filePath;

            DisplayName = ParasolidName;
            ExportModelType = ExportModelType.Parasolid;
        }
    }
}
