/*
 * Imports an EMF or WMF file as a single 2D drawing. GetConfigurations always produces exactly one
 * 2D configuration, named after the file and given index 0. ImportGraphicsModels reads each
 * configuration through ImportModelLayoutWithNotifier. A drawing that is not produced, or a
 * cancellation, ends the run with false; otherwise telemetry is recorded and the drawings are
 * returned.
 */
using SpinFire.IO.Options.Visualization;
using System.Collections.Generic;
using SpinFire.Graphics.Managers;
using ZetaLongPaths;
using Caliburn.Micro;
using SpinFire.Graphics.Interfaces;
using SpinFire.Core.Diagnostics;
using SpinFire.Common.Models;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace SpinFire.Graphics.Models.Import;
public class EMFImportModel : ImportModel
{
    /// <summary>
    /// The reader's message is copied out even when a drawing is produced, and a repeated
    /// displayName makes Dictionary.Add throw.
    /// </summary>
    private void ImportModelLayoutWithNotifier(IEventAggregator events, string filePath, string displayName, ref Dictionary<string, GraphicsModel> graphicsModels, Visualization2DOptions visualization2DOptions, out string errorMessage)
    {
        ExchangeUtilities.ReadEMF(events, filePath, displayName, this, visualization2DOptions, out var graphics2D, out var errorData);
        errorMessage = errorData.Message;
        if (graphics2D != null)
            graphicsModels.Add(displayName, graphics2D);
    }

    /// <summary>
    /// Never fails and never reads the file: "C:\d\logo.wmf" gives one configuration named "logo"
    /// with index 0.
    /// </summary>
    public override bool GetConfigurations(string filePath, Visualization2DOptions visualization2DOptions, Visualization3DOptions visualization3DOptions, out ImportConfigurationsModel importConfigurationsModel, out string errorMessage)
    {
        importConfigurationsModel = new();
        importConfigurationsModel.Configurations.Add(new (importConfigurationsModel, DocumentType.Document2D, default, ZlpPathHelper.GetFileNameWithoutExtension(filePath), 0));
        errorMessage = string.Empty;
        return true;
    }

    public override bool ImportGraphicsModels(IEventAggregator events, string filePath, bool loadOnlyAssemblyTree, ProgressNotifierModel progressNotifierModel, Visualization2DOptions visualization2DOptions, Visualization3DOptions visualization3DOptions,
        out Dictionary<string, GraphicsModel> graphicsModelsByName, out string errorMessage, ImportConfigurationsModel importConfigurationsModel = null, bool isIncrementalLoad = false, CancellationToken cancellationToken = default)
    {
        // Times the whole import for the telemetry record at the end.
        var importWatch = new Stopwatch();
        importWatch.Start();

        graphicsModelsByName = new();
        // Only a null configurations model triggers GetConfigurations; one passed in is used as it
        // stands.
        if (importConfigurationsModel == null && !GetConfigurations(filePath, visualization2DOptions, visualization3DOptions, out importConfigurationsModel, out errorMessage))
            return false;

        // Each configuration is one drawing; one the reader cannot read ends the import with its
        // message. For Import the drawing becomes the configuration's layout.
        foreach (var configurationModel in importConfigurationsModel.Configurations)
        {
            // Checked before each drawing; a cancelled run returns false with an empty message.
            if (cancellationToken.IsCancellationRequested)
            {
                errorMessage = string.Empty;
                return false;
            }

            // For Import the drawing goes to a throwaway dictionary, so it is set on the
            // configuration rather than returned. The count comparison tells whether the reader
            // added anything.
            var target = configurationModel.ImportAction == ImportAction.Import ? new Dictionary<string, GraphicsModel>() : graphicsModelsByName;
            int count = target.Count;
            ImportModelLayoutWithNotifier(events, filePath, configurationModel.ConfigurationDisplayName, ref target, visualization2DOptions, out errorMessage);
            if (target.Count == count)
                return false;
            if (configurationModel.ImportAction == ImportAction.Import)
                configurationModel.GraphicsLayout = target.Values.First();
        }

        RecordLoadingForTelemetry(graphicsModelsByName, importConfigurationsModel, filePath, importWatch, loadOnlyAssemblyTree);
        errorMessage = string.Empty;
        return true;
    }

    public override ImportModel Copy()
    {
        return Copy(new EMFImportModel());
    }

    /// <summary>
    /// Unlike the formats that take an options object, the settings here are built from the name
    /// alone.
    /// </summary>
    public EMFImportModel() : base("EMF", new("EMF"))
    {
        DisplayName = EMFName;
        RequiredLicenseFeatures = [LicenseFeature.EMFImport];
        Extensions = ".emf, .wmf";
        ExtensionRegexPattern = @"\.(emf|wmf)$";
    }
}
