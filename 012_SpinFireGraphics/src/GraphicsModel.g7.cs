using System.Collections.Generic;
using System.Threading;
using Caliburn.Micro;
using SpinFire.Common.Models;
using SpinFire.Graphics.Managers;
using SpinFire.Graphics.Models.Import;
using SpinFire.IO.Options.Visualization;

namespace SpinFire.Graphics
{
    public abstract partial class GraphicsModel
    {
        /// <summary>
        /// Imports the file: finds its import model (among <paramref name="importModels"/>, when given, and as
        /// licensed), reads its configurations and imports them, into <paramref name="graphics3DModel"/> for its
        /// 3D part when given, placed by <paramref name="modellingMatrix"/>. Gives the configurations read (null
        /// when the import failed or was cancelled); the configurations are kept as this model's while importing.
        /// </summary>
        public ImportConfigurationsModel ImportFile(string filePath, float[] modellingMatrix, IEventAggregator events,
            ProgressNotifierModel progressNotifierModel, Graphics3DModel graphics3DModel, Visualization2DOptions visualization2DOptions,
            Visualization3DOptions visualization3DOptions, out ImportModel importModel, out Dictionary<string, GraphicsModel> graphicsModels,
            CancellationToken cancellationToken, List<ImportModel> importModels)
        {
            graphicsModels = null;
            var found = importModels == null
                ? ImportManager.TryGetImportModel(filePath, out importModel, out _)
                : ImportManager.GetLicensedModel(filePath, importModels, out importModel, out _);
            if (!found || !importModel.GetConfigurations(filePath, visualization2DOptions, visualization3DOptions, out var configurations, out _))
            {
                return null;
            }
            configurations.ModellingMatrix = modellingMatrix;
            configurations.Graphics3DModelForImport = graphics3DModel;
            ImportConfigurationsModel = configurations;
            if (cancellationToken.IsCancellationRequested
                || !importModel.ImportGraphicsModels(events, filePath, false, progressNotifierModel, visualization2DOptions, visualization3DOptions,
                    out graphicsModels, out _, configurations, false, cancellationToken))
            {
                return null;
            }
            return configurations;
        }
    }
}
