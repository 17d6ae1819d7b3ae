/*
 * Imports a BMP, JPEG or PNG file as one 2D drawing. The file always gives a single configuration
 * named after it, and only the first configuration is ever read. ImportGraphicsModels opens the
 * image once, then either builds the configuration's layout for an Import or reads a drawing into
 * the returned set.
 */
using SpinFire.IO.Options.Visualization;
using System.Collections.Generic;
using SpinFire.Graphics.Managers;
using ZetaLongPaths;
using Caliburn.Micro;
using System.Drawing;
using static SpinFire.Graphics.Managers.ExchangeUtilities;
using System.Threading;
using SpinFire.Common.Models;
using System.Diagnostics;

namespace SpinFire.Graphics.Models.Import;
public class ImageImportModel : ImportModel
{
    /// <summary>
    /// Returns false only when the reader fails; a successful read with no drawing adds nothing and
    /// still returns true.
    /// </summary>
    private bool ImportSingleLayoutFromImageWithNotifier(IEventAggregator events, string filePath, string displayName, System.Drawing.Image image, ref Dictionary<string, GraphicsModel> graphicsModels, Visualization2DOptions visualization2DOptions, out string errorMessage, CancellationToken cancellationToken)
    {
        if (!ExchangeUtilities.ReadImage(events, filePath, displayName, this, image, visualization2DOptions, out var graphics2D, out errorMessage, cancellationToken))
            return false;
        if (graphics2D != null)
            graphicsModels.Add(displayName, graphics2D);
        return true;
    }

    public override bool GetConfigurations(string filePath, Visualization2DOptions visualization2DOptions, Visualization3DOptions visualization3DOptions, out ImportConfigurationsModel importConfigurationsModel, out string errorMessage)
    {
        // Never fails and never opens the file; the one configuration takes the file name without
        // its extension and index 0.
        importConfigurationsModel = new();
        importConfigurationsModel.Configurations.Add(new(importConfigurationsModel, DocumentType.Document2D, default, ZlpPathHelper.GetFileNameWithoutExtension(filePath), 0));
        errorMessage = string.Empty;
        return true;
    }

    public override bool ImportGraphicsModels(IEventAggregator events, string filePath, bool loadOnlyAssemblyTree, ProgressNotifierModel progressNotifierModel, Visualization2DOptions visualization2DOptions, Visualization3DOptions visualization3DOptions, 
        out Dictionary<string, GraphicsModel> graphicsModelsByName, out string errorMessage, ImportConfigurationsModel importConfigurationsModel = null, bool isIncrementalLoad = false, CancellationToken cancellationToken = default)
    {
        var importWatch = new Stopwatch();
        importWatch.Start();

        graphicsModelsByName = new();
        if (importConfigurationsModel == null && !GetConfigurations(filePath, visualization2DOptions, visualization3DOptions, out importConfigurationsModel, out errorMessage))
            return false;

        // Cancellation is checked once, before the image is opened, and not again during the read.
        if (cancellationToken.IsCancellationRequested)
        {
            errorMessage = string.Empty;
            return false;
        }

        // With zero configurations nothing is read, yet the call still records telemetry and
        // returns true.
        if (importConfigurationsModel.Configurations.Count > 0)
        {
            // The image is disposed when this block ends, so both read paths must finish with it
            // before then.
            using var image = System.Drawing.Image.FromFile(filePath);
            var configurationModel = importConfigurationsModel.Configurations[0];
            if (configurationModel.ImportAction == ImportAction.Import)
            {
                // Import builds the layout straight from the image and sets it on the
                // configuration; nothing is added to the returned set.
                if (!ExchangeUtilities.GetConfigurationGraphicsModel(events, filePath, image, out var layout, out errorMessage, cancellationToken))
                    return false;

                configurationModel.GraphicsLayout = layout;
            }
            else if (!ImportSingleLayoutFromImageWithNotifier(events, filePath, configurationModel.ConfigurationDisplayName, image, ref graphicsModelsByName, visualization2DOptions, out errorMessage, cancellationToken))
                return false;
        }

        // Reached only after a successful read or an empty configuration list.
        RecordLoadingForTelemetry(graphicsModelsByName, importConfigurationsModel, filePath, importWatch, loadOnlyAssemblyTree);
        errorMessage = string.Empty;
        return true;
    }

    public override ImportModel Copy()
    {
        return Copy(new ImageImportModel());
    }

    public ImageImportModel() : base("Image", new("Image"))
    {
        DisplayName = ImageName;
        RequiredLicenseFeatures = [LicenseFeature.ImageImport];
        Extensions = ".bmp, .jpg, .jpeg, .png";
        ExtensionRegexPattern = @"\.(bmp|jpg|jpeg|png)$";
    }
}
