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
        /// Reads a file: the licensed import model that reads it (from <paramref name="importModels"/>, else
        /// from all of this library) gives the file's configurations and loads its graphics models; the 3D
        /// model goes into <paramref name="targetModel"/> when one is given (placed with the modelling
        /// matrix), which holds the configurations while it loads. Null when no model reads the file or none loads.
        /// </summary>
        protected static ImportConfigurationsModel ImportFile(string filePath, float[] modellingMatrix, IEventAggregator events,
            ProgressNotifierModel progressNotifierModel, Graphics3DModel targetModel, Visualization2DOptions visualization2DOptions,
            Visualization3DOptions visualization3DOptions, out ImportModel importModel, out Dictionary<string, GraphicsModel> graphicsModels,
            CancellationToken cancellationToken, List<ImportModel> importModels)
        {
            graphicsModels = null;
            if (!ImportManager.GetLicensedModel(filePath, importModels ?? ImportManager.GetImportModels(), out importModel, out _)
                || !importModel.GetConfigurations(filePath, visualization2DOptions, visualization3DOptions, out var configurations, out _))
            {
                return null;
            }
            configurations.ModellingMatrix = modellingMatrix;
            if (targetModel != null)
            {
                configurations.Graphics3DModelForImport = targetModel;
                targetModel.ImportConfigurationsModel = configurations;
            }
            return importModel.ImportGraphicsModels(events, filePath, false, progressNotifierModel, visualization2DOptions, visualization3DOptions,
                    out graphicsModels, out _, configurations, targetModel != null, cancellationToken)
                ? configurations
                : null;
        }
    }
}
