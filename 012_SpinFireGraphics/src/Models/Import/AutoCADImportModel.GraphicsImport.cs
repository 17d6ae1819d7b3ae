using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Caliburn.Micro;
using SpinFire.Common.Models;
using SpinFire.Core.Diagnostics;
using SpinFire.Graphics.Managers;
using SpinFire.IO.Options.Visualization;
using SpinFire.Visualize;

namespace SpinFire.Graphics.Models.Import;

public partial class AutoCADImportModel
{
    /// <summary>
    /// Reads the layout of the drawing through the Exchange reader with this model's options. A
    /// layout the reader cannot read gives no CAD model and the reader's message.
    /// </summary>
    private void ReadAutoCADDatabase(IEventAggregator events, string filePath, AutoCADLayout layout, out ErrorData errorData,
        out HPS.Exchange.CADModel cadModel, out string errorMessage, CancellationToken cancellationToken = default)
    {
        var importOptionsKit = GetImportOptionsKit().SetConfiguration(new[] { layout.Name });
        ManagerBase.Read(filePath, importOptionsKit, null, out cadModel, out errorMessage, cancellationToken);
        errorData = new ErrorData(errorMessage ?? string.Empty, string.Empty);
    }

    /// <summary>
    /// Reads the layouts (listed here unless given): a 3D layout into a 3D graphics model (or into
    /// the open scene for Import), a 2D layout into a 2D one. The first layout that cannot be read
    /// ends the import with its message; cancellation returns false with an empty message. The
    /// drawings are closed afterwards.
    /// </summary>
    public override bool ImportGraphicsModels(IEventAggregator events, string filePath, bool loadOnlyAssemblyTree, ProgressNotifierModel progressNotifierModel, Visualization2DOptions visualization2DOptions, Visualization3DOptions visualization3DOptions,
        out Dictionary<string, GraphicsModel> graphicsModelsByName, out string errorMessage, ImportConfigurationsModel importConfigurationsModel = null, bool isIncrementalLoad = false, CancellationToken cancellationToken = default)
    {
        var importWatch = new Stopwatch();
        importWatch.Start();

        graphicsModelsByName = new();
        if (importConfigurationsModel == null && !GetConfigurations(filePath, visualization2DOptions, visualization3DOptions, out importConfigurationsModel, out errorMessage))
            return false;

        try
        {
            foreach (var configurationModel in importConfigurationsModel.Configurations.OfType<AutoCADImportConfigurationModel>())
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    errorMessage = string.Empty;
                    return false;
                }

                if (configurationModel.DocumentType == DocumentType.Document3D)
                {
                    ImportHostApp(events, filePath, configurationModel.ConfigurationDisplayName, ref graphicsModelsByName, configurationModel, configurationModel.layout, visualization3DOptions, out errorMessage, cancellationToken);
                    if (!string.IsNullOrEmpty(errorMessage))
                        return false;
                }
                else
                {
                    var importOptionsKit = GetImportOptionsKit().SetConfiguration(new[] { configurationModel.layout.Name });
                    if (!ManagerBase.Read2DGraphics(filePath, configurationModel.ConfigurationDisplayName, importOptionsKit, this, visualization2DOptions, out var graphics2D, out errorMessage, cancellationToken))
                        return false;
                    graphicsModelsByName.Add(graphicsModelsByName.GenerateKeyFromExisting(configurationModel.ConfigurationDisplayName), graphics2D);
                }
            }
        }
        finally
        {
            foreach (var database in importConfigurationsModel.Configurations.OfType<AutoCADImportConfigurationModel>().Select(configuration => configuration.database).Distinct())
                AutoCADDatabase.CloseDatabase(database);
        }

        RecordLoadingForTelemetry(graphicsModelsByName, importConfigurationsModel, filePath, importWatch, loadOnlyAssemblyTree);
        errorMessage = string.Empty;
        return true;
    }
}
