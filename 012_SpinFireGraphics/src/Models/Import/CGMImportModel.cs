/*
 * Registers the .cgm format and imports a CGM file as 2D drawings, one for each layout key that
 * CGMManager reports. GetConfigurations turns the keys into 2D configurations, and
 * ImportGraphicsModels reads each one in order through ImportSheetLayoutWithNotifier.
 * Cancellation, or a layout that yields no model, stops the run with false. A successful run
 * records telemetry and returns the drawings keyed by configuration display name.
 */
using SpinFire.IO.Options.Import;
using SpinFire.IO.Options.Visualization;
using System.Collections.Generic;
using System.Threading;
using System.Diagnostics;
using System.Linq;
using ZetaLongPaths;
using Caliburn.Micro;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Managers;
using SpinFire.Common.Models;
using System.Runtime.CompilerServices;

namespace SpinFire.Graphics.Models.Import;
public class CGMImportModel : ImportModel, IDrawingOptions
{
    public CGMImportModel(CGMOptions cgmOptions) : base("CGM", new("CGM", GetSettings(cgmOptions)))
    {
        DisplayName = CGMName;
        RequiredLicenseFeatures = [LicenseFeature.CGMImport];
        Extensions = ".cgm";
        ExtensionRegexPattern = @"\.(cgm)$";
        Options = cgmOptions;
    }

    public CGMOptions Options { get; }
    /// <summary>
    /// Both properties read and write Options directly, so changes reach the settings built from
    /// that object.
    /// </summary>
    public bool BlackAndWhite { get => Options.BlackAndWhite; set => Options.BlackAndWhite = value; }
    public bool LineThickness { get => Options.LineThickness; set => Options.LineThickness = value; }

    /// <summary>
    /// Reads one sheet into a 2D model and adds it under displayName, where a repeated name makes
    /// Dictionary.Add throw. The reader's message is always copied out, whether or not a model was
    /// made.
    /// </summary>
    private void ImportSheetLayoutWithNotifier(IEventAggregator events, string filePath, string displayName, ref Dictionary<string, GraphicsModel> graphicsModels, ref HPS.Exchange.ImportOptions importOptions,
        ImportModel importModel, Visualization2DOptions visualization2DOptions, out string errorMessage, CancellationToken cancellationToken)
    {
        ExchangeUtilities.ReadCGM(events, filePath, displayName, importModel, Paper.Sheet.Model, visualization2DOptions, out var model, ref importOptions, out var errorData, cancellationToken);
        if (model != null)
            graphicsModels.Add(displayName, model);
        errorMessage = errorData.Message;
    }


    public override bool GetConfigurations(string filePath, Visualization2DOptions visualization2DOptions, Visualization3DOptions visualization3DOptions, out ImportConfigurationsModel importConfigurationsModel, out string errorMessage)
    {
        // On failure the reader's message is passed out and no configurations model is made.
        if (!CGMManager.GetLayoutKeys(filePath, out var layoutKeys, out var errorDataLayoutKeys, out errorMessage))
        {
            importConfigurationsModel = null;
            return false;
        }
        else
        {
            importConfigurationsModel = new();
            // The page count for key i is read at the same index in pageCounts, so that list must
            // be at least as long as the key list.
            for (int i = 0; i < layoutKeys.Count; i++)
                importConfigurationsModel.Configurations.Add(new CGMImportConfigurationModel(importConfigurationsModel, DocumentType.Document2D, default, layoutKeys[i], i, errorDataLayoutKeys.pageCounts[i]));
            return true;
        }
    }

    public override bool ImportGraphicsModels(IEventAggregator events, string filePath, bool loadOnlyAssemblyTree, ProgressNotifierModel progressNotifierModel, Visualization2DOptions visualization2DOptions, Visualization3DOptions visualization3DOptions,
        out Dictionary<string, GraphicsModel> graphicsModelsByName, out string errorMessage, ImportConfigurationsModel importConfigurationsModel = null, bool isIncrementalLoad = false, CancellationToken cancellationToken = default)
    {
        // The stopwatch times the whole import for the telemetry record.
        var importWatch = new Stopwatch();
        importWatch.Start();

        graphicsModelsByName = new();
        // A caller-supplied configurations model is used as given; only a null one triggers a
        // fresh read of the file.
        if (importConfigurationsModel == null && !GetConfigurations(filePath, visualization2DOptions, visualization3DOptions, out importConfigurationsModel, out errorMessage))
            return false;

        // The layouts share one set of options, made on the first layout read. A layout the
        // reader cannot read ends the import with its message; for Import the drawing becomes the
        // configuration's layout.
        HPS.Exchange.ImportOptions importOptions = null;
        foreach (var configurationModel in importConfigurationsModel.Configurations)
        {
            // Cancellation is checked before each layout, so layouts already read stay in the
            // result while the call returns false with an empty message.
            if (cancellationToken.IsCancellationRequested)
            {
                errorMessage = string.Empty;
                return false;
            }

            // Import targets a throwaway dictionary, so its drawing does not appear in the
            // returned set. Comparing counts detects a layout that added nothing.
            var target = configurationModel.ImportAction == ImportAction.Import ? new Dictionary<string, GraphicsModel>() : graphicsModelsByName;
            int count = target.Count;
            ImportSheetLayoutWithNotifier(events, filePath, configurationModel.ConfigurationDisplayName, ref target, ref importOptions, this, visualization2DOptions, out errorMessage, cancellationToken);
            if (target.Count == count)
                return false;
            if (configurationModel.ImportAction == ImportAction.Import)
                configurationModel.GraphicsLayout = target.Values.First();
        }

        RecordLoadingForTelemetry(graphicsModelsByName, importConfigurationsModel, filePath, importWatch, loadOnlyAssemblyTree);
        errorMessage = string.Empty;
        return true;
    }

    public override void UpdateOptionModel(Models.Options.OptionModel changedOptionModel)
    {
        base.UpdateOptionModel(changedOptionModel);
        UpdateOptions(Options);
    }
    public override ImportModel Copy()
    {
        return Copy(new CGMImportModel());
    }

    public CGMImportModel() : this(new()) { }
}
