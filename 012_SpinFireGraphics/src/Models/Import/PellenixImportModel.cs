/*
 * Registers the ACT3D and .3D formats and delegates configuration reading and model import to
 * PellenixManager. It also supplies the Exchange import options used for this format. Options
 * holds the format settings. HiddenObjectsEnabled, which starts as true, is kept apart from
 * Options and controls whether hidden objects are imported. IsShattered reuses the configuration
 * read to report whether any part of a file is shattered.
 */
using ZetaLongPaths;
using Caliburn.Micro;
using SpinFire.Graphics.Managers;
using SpinFire.IO.Options.Import;
using SpinFire.IO.Options.Visualization;
using System.Collections.Generic;
using System.Linq;
using SpinFire.Core.Diagnostics;
using System.Windows;
using System.Threading;
using SpinFire.Common.Models;
using System.Diagnostics;

namespace SpinFire.Graphics.Models.Import;
public class PellenixImportModel : ExchangeImportModel
{
    public const string ACT3DFolderName = "ACT3D";

    /// <summary>
    /// The import display name is set to the folder-name constant rather than the display name.
    /// </summary>
    public PellenixImportModel(PellenixImportOptions pellenixOptions) : base("Pellenix", pellenixOptions, new("Pellenix", GetSettings(pellenixOptions)))
    {
        DisplayName = PellenixImportName;
        _importDisplayName = ACT3DFolderName;
        RequiredLicenseFeatures = [LicenseFeature.ACT3DImport];

        Extensions = ".ACT3D, .3D";
        // Anchored at the end, so "part.ACT3D" and "part.3D" match, while "part.3D.old" does not.
        ExtensionRegexPattern = @"\.(ACT3D|3D)$";

        HiddenObjectsEnabled = true;

        Options = pellenixOptions;
    }

    public PellenixImportOptions Options { get; }

    public bool HiddenObjectsEnabled { get; set; }

    /// <summary>
    /// Conversion of older files is left to SpinFireProImportModel, and the outcome is reported
    /// through errorData.
    /// </summary>
    public static bool ConvertLegacyFormat(string filePath, out ErrorData errorData)
    {
        return SpinFireProImportModel.CheckAndConvertOld3DVersion(filePath, out errorData);
    }

    public override bool GetConfigurations(string filePath, Visualization2DOptions visualization2DOptions, Visualization3DOptions visualization3DOptions, out ImportConfigurationsModel importConfigurationsModel, out string errorMessage)
    {
        return PellenixManager.GetConfigurations(this, filePath, out importConfigurationsModel, out errorMessage);
    }

    public override void UpdateOptionModel(Models.Options.OptionModel changedOptionModel)
    {
        base.UpdateOptionModel(changedOptionModel);
        UpdateOptions(Options);
    }

    /// <summary>
    /// Telemetry is recorded whether or not the manager succeeds, and it is given the
    /// configurations model as passed in, which may be null.
    /// </summary>
    public override bool ImportGraphicsModels(IEventAggregator events, string filePath, bool loadOnlyAssemblyTree, ProgressNotifierModel progressNotifierModel, Visualization2DOptions visualization2DOptions, Visualization3DOptions visualization3DOptions,
        out Dictionary<string, GraphicsModel> graphicsModelsByName, out string errorMessage, ImportConfigurationsModel importConfigurationsModel = null, bool isIncrementalLoad = false, CancellationToken cancellationToken = default)
    {
        var importWatch = new Stopwatch();
        importWatch.Start();

        var result = PellenixManager.ImportGraphicsModels(this, events, filePath, visualization2DOptions, visualization3DOptions, progressNotifierModel, out graphicsModelsByName, out errorMessage, cancellationToken, importConfigurationsModel);

        RecordLoadingForTelemetry(graphicsModelsByName, importConfigurationsModel, filePath, importWatch, loadOnlyAssemblyTree);

        return result;
    }

    public override HPS.Exchange.ImportOptionsKit GetImportOptionsKit()
    {
        // Every setting here is fixed except hidden objects, which follows HiddenObjectsEnabled,
        // and PMI flipping, which follows the FrontFacingPMI option.
        return HPS.Exchange.ImportOptionsKit.GetDefault()
                    .SetTrueColorMode(false)
                    .SetBRepMode(HPS.Exchange.BRepMode.BRepAndTessellation)
                    .SetSolids(true)
                    .SetSurfaces(true)
                    .SetWireframes(true)
                    .SetHiddenObjects(HiddenObjectsEnabled)
                    .SetConstructionAndReferences(true)
                    .SetPMIFlipping(Options.FrontFacingPMI);
    }

    /// <summary>
    /// The return value says whether configurations could be read, and isShattered is true when at
    /// least one configuration is shattered. On failure, isShattered stays false and errorMessage
    /// holds the manager's message.
    /// </summary>
    public bool IsShattered(string filePath, out bool isShattered, out string errorMessage)
    {
        isShattered = false;
        if (!PellenixManager.GetConfigurations(this, filePath, out var importConfigurations, out errorMessage))
            return false;
        isShattered = importConfigurations.Configurations.Any(i => i.IsShattered);
        return true;
    }

    public override ImportModel Copy()
    {
        return Copy(new PellenixImportModel());
    }

    /// <summary>
    /// Chains to the main constructor with new default options.
    /// </summary>
    public PellenixImportModel() : this(new()) { }
}
