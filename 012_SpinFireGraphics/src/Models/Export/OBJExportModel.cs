/*
 * Exports the model to an OBJ file through the exchange library. The constructor stores the typed
 * options and the target path. OnlyVisible reads and writes straight through to those options, and
 * ExportFile passes that choice to the model conversion while leaving every other OBJ setting at
 * the library default.
 */
using HPS;
using static HPS.Exchange;
using SpinFire.Common.Interfaces;
using SpinFire.Exchange;
using SpinFire.Graphics.Managers;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO;
using SpinFire.IO.Options.Export;
using System.ComponentModel;
using System.Threading;
using System.Windows;

namespace SpinFire.Graphics.Models.Export
{
    public class OBJExportModel : ExchangeExportModel
    {
        private string _saveFilePath;

        private OBJOptions _options;
        public OBJOptions Options
        {
            get => _options;
            protected set => _options = value;
        }

        /// <summary>
        /// Forwards to Options, so Options must be set before this is used; the constructor sets
        /// it.
        /// </summary>
        public override bool OnlyVisible
        {
            get => Options.OnlyVisible;
            set => Options.OnlyVisible = value;
        }

        public override string SaveFilePath
        {
            get => _saveFilePath;
            set => _saveFilePath = value;
        }

        public override bool ExportFile(Graphics3DModel graphics3DModel, out string errorMessage, CancellationToken cancellationToken = default)
        {
            errorMessage = string.Empty;
            // Cancellation is checked only once, before the export starts, because the token is
            // not passed to the export call itself.
            if (cancellationToken.IsCancellationRequested)
                return false;

            try
            {
                File.ExportOBJ(
                    graphics3DModel.GetExchangeCADModel(Options.OnlyVisible),
                    SaveFilePath,
                    ExportOBJOptionsKit.GetDefault());
            }
            catch (IOException ex)
            {
                // Only an IOException turns into a false result carrying its message; any other
                // exception reaches the caller.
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

        /// <summary>
        /// A null objOptions falls back to default OBJOptions, both for the settings handed to the
        /// base and for Options.
        /// </summary>
        public OBJExportModel(string filePath, OBJOptions objOptions)
            : base("OBJ", new ImportExportOptionsModel("Vrml", GetSettings(objOptions ?? new OBJOptions())))
        {
            Options = objOptions ?? new OBJOptions();

            _saveFilePath = filePath;

            DisplayName = "Wavefront OBJ";

            ExportModelType = ExportModelType.OBJ;
        }
    }
}
