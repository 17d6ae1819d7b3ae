/*
 * Imports an HPGL plot file as a single 2D drawing. GetConfigurations reads the file through the
 * Exchange reader, with true color off when BlackAndWhite is set. It attaches the model to a new
 * view named after the file and wraps it as the only configuration. ImportGraphicsModels can reuse
 * a configuration set it is given, or call GetConfigurations itself. It then turns each
 * configuration into a Graphics2DModel keyed by display name, advances progress once per
 * configuration and records timing for telemetry. BlackAndWhite and LineThickness read and write
 * the shared HPGLOptions object directly.
 */
using Caliburn.Micro;
using HPS;
using SpinFire.Common.Messages;
using SpinFire.Common.Models;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Managers;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Import;
using SpinFire.IO.Options.Visualization;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Xml.Linq;

namespace SpinFire.Graphics.Models.Import;

public class HPGLImportModel : ImportModel, IDrawingOptions
{
    private readonly HPGLOptions _hpglOptions;

    public HPGLOptions Options => _hpglOptions;

    public bool BlackAndWhite
    {
        get => Options.BlackAndWhite;
        set => Options.BlackAndWhite = value;
    }

    public bool LineThickness
    {
        get => Options.LineThickness;
        set => Options.LineThickness = value;
    }

    public override bool ImportGraphicsModels(
        IEventAggregator events,
        string filePath,
        bool loadOnlyAssemblyTree,
        ProgressNotifierModel progressNotifierModel,
        Visualization2DOptions visualization2DOptions,
        Visualization3DOptions visualization3DOptions,
        out Dictionary<string, GraphicsModel> graphicsModelsByName,
        out string errorMessage,
        ImportConfigurationsModel importConfigurationsModel = null,
        bool isIncrementalLoad = false,
        CancellationToken cancellationToken = default)
    {
        // The stopwatch starts before any reading, so the elapsed time passed to
        // RecordLoadingForTelemetry also covers GetConfigurations.
        Stopwatch stopwatch = new();
        stopwatch.Start();

        graphicsModelsByName = new();

        // A configuration set supplied by the caller skips reading. Otherwise a read failure
        // returns false with the reader's message and an empty dictionary.
        if (importConfigurationsModel == null)
        {
            if (!GetConfigurations(filePath, visualization2DOptions, visualization3DOptions, out importConfigurationsModel, out errorMessage))
            {
                return false;
            }
        }

        // Cancellation is reported as false with an empty message, both here and inside the loop.
        if (cancellationToken.IsCancellationRequested)
        {
            errorMessage = string.Empty;
            return false;
        }

        // The cancel button is disabled once loading starts, but the loop below still checks the
        // token before each configuration.
        events?.PublishOnUIThreadAsync(new CancelButtonEnabledMessage(false));

        if (importConfigurationsModel.Configurations.Count > 0)
        {
            // The parent's progress step is shared out per configuration: a step of 30 with 3
            // configurations advances 10 each time. A single HPGL configuration takes the whole
            // step.
            ProgressNotifierModel configProgressNotifierModel = new(events, progressNotifierModel.CurrentProgress, progressNotifierModel.ProgressStep / importConfigurationsModel.Configurations.Count);
            foreach (ImportConfigurationModel configurationModel in importConfigurationsModel.Configurations)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    errorMessage = string.Empty;
                    return false;
                }

                // The key comes from GenerateKeyFromExisting on the display name and is also
                // passed to the Graphics2DModel as its name.
                string uniqueSubmodelKey = graphicsModelsByName.GenerateKeyFromExisting(configurationModel.ConfigurationDisplayName);

                // Only configurations whose action is not Import get a model here. Constructors
                // set the action to None, so the configuration from GetConfigurations is added
                // unless a caller changed its action.
                if (configurationModel.ImportAction != ImportAction.Import)
                {
                    // Takes the first owning view of the HPS model, so the model must be attached
                    // to at least one view. GetConfigurations attaches it to the view it creates.
                    graphicsModelsByName.Add(uniqueSubmodelKey, new Graphics2DModel(configurationModel.HPSModel,
                                                                                    configurationModel.HPSModel.GetOwningViews()[0],
                                                                                    Settings.CreateViewRepresentation,
                                                                                    filePath,
                                                                                    uniqueSubmodelKey,
                                                                                    visualization2DOptions));
                }

                configProgressNotifierModel.StepCompleted();
            }
        }

        RecordLoadingForTelemetry(graphicsModelsByName, importConfigurationsModel, filePath, stopwatch, loadOnlyAssemblyTree);

        errorMessage = string.Empty;
        return true;
    }

    /// <summary>
    /// An HPGL file is one drawing: it is read here, into a model shown in a view of its own, as the
    /// single configuration named after the file. False with the reader's message when it cannot be
    /// read.
    /// </summary>
    public override bool GetConfigurations(string filePath, Visualization2DOptions visualization2DOptions, Visualization3DOptions visualization3DOptions, out ImportConfigurationsModel importConfigurationsModel, out string errorMessage)
    {
        importConfigurationsModel = null;
        // True color mode is the inverse of BlackAndWhite, so the drawing is read in black and
        // white only when that option is set.
        if (!ManagerBase.Read(filePath, HPS.Exchange.ImportOptionsKit.GetDefault().SetTrueColorMode(!BlackAndWhite), null, out var cadModel, out errorMessage))
        {
            return false;
        }

        string name = ZetaLongPaths.ZlpPathHelper.GetFileNameWithoutExtension(filePath);
        HPS.View view = HPS.Factory.CreateView(name);
        view.AttachModel(cadModel.GetModel());
        importConfigurationsModel = new();
        // Document type 2D, no configuration names and index 0. The HPS model stored here is the
        // one attached to the view above.
        importConfigurationsModel.Configurations.Add(new ImportConfigurationModel(importConfigurationsModel, DocumentType.Document2D, default, name, 0, cadModel.GetModel()));
        errorMessage = string.Empty;
        return true;
    }

    /// <summary>
    /// The base handling runs first, then UpdateOptions refreshes these HPGL options.
    /// </summary>
    public override void UpdateOptionModel(OptionModel changedOptionModel)
    {
        base.UpdateOptionModel(changedOptionModel);
        UpdateOptions(Options);
    }

    /// <summary>
    /// The new instance has default options and is handed to the base Copy overload.
    /// </summary>
    public override ImportModel Copy() => Copy(new HPGLImportModel());

    public HPGLImportModel(HPGLOptions hpglOptions) : base(
        HPGLName,
        new("HPGL", GetSettings(hpglOptions)))
    {
        DisplayName = HPGLName;
        ContentTypes = new() { ZetaLongPaths.ZlpContentType.HPGL };
        // The display list and the regex cover the same seven extensions and must be changed
        // together. The regex only matches at the end of the path.
        Extensions = ".hpgl, .hpg, .hgl, .plt, .hg2, .hp2, .gl2";
        ExtensionRegexPattern = "\\.(hpgl|hpg|hgl|plt|hg2|hp2|gl2)$";
        _hpglOptions = hpglOptions;
    }

    public HPGLImportModel() : this(new()) { }
}
