/*
 * Exports a model to an ACIS file through the HPS Exchange library. ACISOptions supplies the
 * visibility filter and the units, and the save path chooses text or binary output. The
 * constructor stores the options and the path, and gives the base an options model built from the
 * same settings. ExportFile reads both the options and the path, so SavePath must be non-null
 * before it runs. Errors raised as HPS.IOException come back as a message with a false result;
 * other exceptions pass to the caller.
 */
using System.Threading;

using SpinFire.IO.Options.Export;
using SpinFire.Graphics.Models.Options;
using SpinFire.Common.Interfaces;
using HPS;
using static HPS.Exchange;

namespace SpinFire.Graphics.Models.Export
{
    public class ACISExportModel : ExchangeExportModel
    {
        private string _saveFileName;

        public ACISOptions Options { get; protected set; }

        public override bool OnlyVisible
        {
            // Options fall back to defaults if null was passed to the constructor.
            get { return Options.OnlyVisible; }
            set { Options.OnlyVisible = value; }
        }

        public override string SaveFilePath
        {
            get => _saveFileName;
            set => _saveFileName = value;
        }

        /// <summary>
        /// Base handling runs first, so UpdateOptions(Options) works on the option model after the
        /// change.
        /// </summary>
        public override void UpdateOptionModel(OptionModel changedOptionModel)
        {
            base.UpdateOptionModel(changedOptionModel);

            UpdateOptions(Options);
        }

        /// <summary>
        /// The options kit starts from the library defaults. A path ending in ".sab", in any letter
        /// case, selects binary output, so "Part.SAB" is binary and "part.sat" is not. Cancellation
        /// is checked only once, before the export starts; the export call itself is not
        /// interrupted.
        /// </summary>
        public override bool ExportFile(Graphics3DModel graphics3DModel, out string errorMessage, CancellationToken cancellationToken = default(CancellationToken))
        {
            errorMessage = string.Empty;

            ExportACISOptionsKit options = ExportACISOptionsKit.GetDefault();
            options.SetBinary(SaveFilePath.ToLowerInvariant().EndsWith(".sab"))
                .SetMillimeterUnits(Options.MillimeterUnits);

            if (cancellationToken.IsCancellationRequested)
            {
                return false;
            }

            try
            {
                File.ExportACIS(graphics3DModel.GetExchangeCADModel(Options.OnlyVisible), SaveFilePath, options);
            }
            catch (HPS.IOException ex)
            {
                errorMessage = ex.Message;
                return false;
            }

            return true;
        }

        public ACISExportModel(string filePath, ACISOptions acisOptions)
            : base("ACIS", new ImportExportOptionsModel("ACIS", GetSettings<ACISOptions>(acisOptions ?? new ACISOptions())))
        {
            // A default is stored here when null is passed, as for the base.
            Options = acisOptions ?? new ACISOptions();
            _saveFileName = filePath;

            DisplayName = ACISName;
            ExportModelType = ExportModelType.ACIS;
        }
    }
}
