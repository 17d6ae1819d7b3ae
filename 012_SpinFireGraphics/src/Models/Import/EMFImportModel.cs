using SpinFire.IO.Options.Visualization;
using System.Collections.Generic;
using SpinFire.Graphics.Managers;
using ZetaLongPaths;
using Caliburn.Micro;
using SpinFire.Graphics.Interfaces;
using SpinFire.Core.Diagnostics;

namespace SpinFire.Graphics.Models.Import;
/// <summary>
/// Import handler for EMF and WMF files, which are always shown as a single 2D configuration.
/// </summary>
public class EMFImportModel : ImportModel
{
    private void ImportModelLayoutWithNotifier(IEventAggregator events, string filePath, string displayName, ref Dictionary<string, GraphicsModel> graphicsModels, Visualization2DOptions visualization2DOptions, out string errorMessage)
    {
        ExchangeUtilities.ReadEMF(events, filePath, displayName, this, visualization2DOptions, out var graphics2D, out var errorData);
        // The error message is set even when a graphics model is produced.
        errorMessage = errorData.Message;
        if (graphics2D != null)
            graphicsModels.Add(displayName, graphics2D);
    }

    public override bool GetConfigurations(string filePath, Visualization2DOptions visualization2DOptions, Visualization3DOptions visualization3DOptions, out ImportConfigurationsModel importConfigurationsModel, out string errorMessage)
    {
        importConfigurationsModel = new();
        // No file access here: the only configuration is index 0, named after the file without its
        // extension, so this cannot fail.
        importConfigurationsModel.Configurations.Add(new (importConfigurationsModel, DocumentType.Document2D, default, ZlpPathHelper.GetFileNameWithoutExtension(filePath), 0));
        errorMessage = string.Empty;
        return true;
    }

    public override ImportModel Copy()
    {
        return Copy(new EMFImportModel());
    }

    public EMFImportModel() : base("EMF", new("EMF"))
    {
        DisplayName = EMFName;
        RequiredLicenseFeatures = [LicenseFeature.EMFImport];
        Extensions = ".emf, .wmf";
        // The pattern is case sensitive as written; lower-case extensions match.
        ExtensionRegexPattern = @"\.(emf|wmf)$";
    }
}
