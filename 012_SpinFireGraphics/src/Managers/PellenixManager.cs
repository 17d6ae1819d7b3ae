using System.Collections.Generic;
using System.Threading;
using Caliburn.Micro;
using SpinFire.Common.Models;
using SpinFire.Graphics.Models.Import;
using SpinFire.IO.Options.Visualization;

namespace SpinFire.Graphics.Managers
{
    /// <summary>
    /// Reads the product's own ACT3D and 3D archives through the Exchange import path: their
    /// configurations, and a 3D graphics model for each.
    /// </summary>
    public static class PellenixManager
    {
        public static bool GetConfigurations(PellenixImportModel pellenixImportModel, string filePath, out ImportConfigurationsModel importConfigurationsModel, out string errorMessage)
        {
            return ManagerBase.GetImportConfigurations(pellenixImportModel, filePath, out importConfigurationsModel, out errorMessage);
        }

        /// <summary>
        /// Loads every configuration (read here unless given) into a 3D graphics model, named after
        /// the configuration; the first that fails ends the load with its message. Cancellation
        /// returns false with an empty message.
        /// </summary>
        public static bool ImportGraphicsModels(PellenixImportModel pellenixImportModel, IEventAggregator events, string filePath,
            Visualization2DOptions visualization2DOptions, Visualization3DOptions visualization3DOptions, ProgressNotifierModel progressNotifierModel,
            out Dictionary<string, GraphicsModel> graphicsModelsByName, out string errorMessage, CancellationToken cancellationToken,
            ImportConfigurationsModel importConfigurationsModel = null)
        {
            graphicsModelsByName = new Dictionary<string, GraphicsModel>();
            if (importConfigurationsModel == null && !GetConfigurations(pellenixImportModel, filePath, out importConfigurationsModel, out errorMessage))
            {
                return false;
            }

            errorMessage = string.Empty;
            foreach (ImportConfigurationModel configurationModel in importConfigurationsModel.Configurations)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    errorMessage = string.Empty;
                    return false;
                }

                if (!ManagerBase.Import3DGraphics(events, filePath, false, configurationModel.Configurations, pellenixImportModel, visualization3DOptions,
                        progressNotifierModel, out var graphics, out errorMessage, configurationModel.ConfigurationDisplayName, cancellationToken: cancellationToken))
                {
                    return false;
                }
                graphicsModelsByName.Add(graphicsModelsByName.GenerateKeyFromExisting(configurationModel.ConfigurationDisplayName ?? ZetaLongPaths.ZlpPathHelper.GetFileNameFromFilePath(filePath)), graphics);
            }
            return true;
        }
    }
}
