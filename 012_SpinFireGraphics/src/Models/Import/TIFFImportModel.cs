/*
 * Imports a TIFF file as 2D drawings, one for each page that TIFFManager reports.
 * GetConfigurations turns the pages into 2D configurations. ImportGraphicsModels reads each page
 * by its configuration index and wraps the output in a Graphics2DModel. That drawing either
 * becomes the configuration's layout for an Import or joins the returned set under a key generated
 * from the display name.
 */
using SpinFire.IO.Options.Import;
using SpinFire.IO.Options.Visualization;
using SpinFire.Graphics.Managers;
using Caliburn.Micro;
using SpinFire.Common.Models;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace SpinFire.Graphics.Models.Import;
public class TIFFImportModel : ImportModel
{
    public TIFFImportModel(TIFFOptions tiffOptions) : base("TIFF", new("TIFF", GetSettings(tiffOptions)))
    {
        DisplayName = TIFFName;
        RequiredLicenseFeatures = [LicenseFeature.TIFFImport];

        Extensions = ".tif, .tiff";
        // The optional second f lets both "scan.tif" and "scan.tiff" match, and the end anchor
        // rejects "scan.tif.bak".
        ExtensionRegexPattern = @"\.(tif(f?))$";
        Options = tiffOptions;
    }

    public TIFFOptions Options { get; }

    /// <summary>
    /// Reorders the arguments for ExchangeUtilities, which takes the page id before the path.
    /// </summary>
    private static bool ReadTIFF2DOutputEx(ImportModel importModel, string filePath, int pageId, Visualization2DOptions visualization2DOptions, out Graphics2DOutputEx graphics2DOutputEx, out string errorMessage)
    {
        return ExchangeUtilities.ReadTIFF2DOutputEx(importModel, pageId, filePath, visualization2DOptions, out graphics2DOutputEx, out errorMessage);
    }


    public override bool GetConfigurations(string filePath, Visualization2DOptions visualization2DOptions, Visualization3DOptions visualization3DOptions, out ImportConfigurationsModel importConfigurationsModel, out string errorMessage)
    {
        if (!TIFFManager.GetPages(this, filePath, out var pages, out var errorData, out errorMessage))
        {
            importConfigurationsModel = null;
            return false;
        }

        importConfigurationsModel = new();
        errorMessage = string.Empty;

        // Page i becomes configuration i, and every configuration receives the same error data
        // returned by the page read.
        for (int i = 0; i < pages.Count; i++)
            importConfigurationsModel.Configurations.Add(new TIFFImportConfigurationModel(importConfigurationsModel, DocumentType.Document2D, default,
                    pages[i], i, errorData));

        return true;
    }

    public override bool ImportGraphicsModels(IEventAggregator events, string filePath, bool loadOnlyAssemblyTree, ProgressNotifierModel progressNotifierModel, Visualization2DOptions visualization2DOptions, Visualization3DOptions visualization3DOptions,
        out Dictionary<string, GraphicsModel> graphicsModelsByName, out string errorMessage, ImportConfigurationsModel importConfigurationsModel = null, bool isIncrementalLoad = false, CancellationToken cancellationToken = default)
    {
        // Times the whole import for telemetry.
        var importWatch = new Stopwatch();
        importWatch.Start();

        graphicsModelsByName = new();
        // A configurations model passed in is used as it stands; only a null one triggers a fresh
        // page read.
        if (importConfigurationsModel == null && !GetConfigurations(filePath, visualization2DOptions, visualization3DOptions, out importConfigurationsModel, out errorMessage))
            return false;

        // Each configuration is a page, read by its index into a drawing of its own. A page the
        // reader cannot read ends the import with its message; for Import the drawing becomes the
        // configuration's layout.
        foreach (var configurationModel in importConfigurationsModel.Configurations)
        {
            // Pages already read stay in the result when a later cancellation returns false with
            // an empty message.
            if (cancellationToken.IsCancellationRequested)
            {
                errorMessage = string.Empty;
                return false;
            }

            if (!ReadTIFF2DOutputEx(this, filePath, configurationModel.ConfigurationIndex, visualization2DOptions, out var output, out errorMessage))
                return false;

            // Each page becomes its own 2D model built from the reader's model and view, with the
            // view representation taken from Settings.
            var graphics2D = new Graphics2DModel(output.Model, output.View, Settings.CreateViewRepresentation, filePath, configurationModel.ConfigurationDisplayName, visualization2DOptions);
            if (configurationModel.ImportAction == ImportAction.Import)
                configurationModel.GraphicsLayout = graphics2D;
            else
                graphicsModelsByName.Add(graphicsModelsByName.GenerateKeyFromExisting(configurationModel.ConfigurationDisplayName), graphics2D);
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
        return Copy(new TIFFImportModel());
    }

    /// <summary>
    /// Chains to the main constructor with new default options.
    /// </summary>
    public TIFFImportModel() : this(new()) { }
}
