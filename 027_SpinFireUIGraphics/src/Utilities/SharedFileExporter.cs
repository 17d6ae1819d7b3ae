using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using SpinFire.Graphics;
using ExchangeExportModel = SpinFire.Graphics.Models.Export.ExchangeExportModel;

namespace SpinFire.UI.Graphics.Utilities
{
    /// <summary>
    /// Exports a 3D model to a file through the export format of the list named by its name or display name.
    /// </summary>
    public static class SharedFileExporter
    {
        /// <summary>
        /// False, with an empty message, when no format of the list has that name; otherwise the format's own result.
        /// Nothing here cancels an export, so isCancelled stays false.
        /// </summary>
        public static bool ExportFile(IEventAggregator events, Graphics3DModel graphics3DModel, string exchangeExportModelName, string saveFilePath,
                                      out string errorMessage, out bool isCancelled, List<ExchangeExportModel> exchangeExportModels)
        {
            isCancelled = false;
            errorMessage = string.Empty;
            var exchangeExportModel = exchangeExportModels.FirstOrDefault(model => model.Name == exchangeExportModelName)
                                      ?? exchangeExportModels.FirstOrDefault(model => model.DisplayName == exchangeExportModelName);
            if (exchangeExportModel == null)
            {
                return false;
            }

            exchangeExportModel.SaveFilePath = saveFilePath;
            return exchangeExportModel.ExportFile(graphics3DModel, out errorMessage);
        }
    }
}
