/*
 * Registers the DXF, DWG, DWF and DWFX formats and turns such a file into import configurations
 * and graphics models, with one configuration for each layout in the drawing database.
 * GetConfigurations opens the database once and checks it against the 2D/3D document filter. It
 * then hands the still-open database to every configuration it builds, so later imports read from
 * it through ImportHostApp. A separate static path serves a 3D utility: UtilityInitializeFor3D
 * must run before Utility3DModelLayoutImport, which otherwise returns false. That path opens,
 * imports and closes a model layout on its own.
 */
using System;
using ZetaLongPaths;
using Caliburn.Micro;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Managers;
using System.IO;
using System.Windows;
using SpinFire.IO.Options.Import;
using System.Collections.Generic;
using SpinFire.Visualize;
using SpinFire.IO.Utilities;
using SpinFire.Common.Utilities;
using SpinFire.IO.Options.Visualization;
using System.Linq;
using System.Threading;
using SpinFire.Common.Models;
using HPS;

namespace SpinFire.Graphics.Models.Import;

public partial class AutoCADImportModel : ImportModel, IImportDocumentTypes, IImportHiddenObjects, IImportWireframes
{
    /// <summary>
    /// Settings are built from the same options object that is stored in Options, so the getters
    /// below read and write the values the base received.
    /// </summary>
    public AutoCADImportModel(AutoCADOptions autoCADOptions) : base("AutoCAD", new("AutoCAD", GetSettings(autoCADOptions)))
    {
        DisplayName = "Autodesk AutoCAD";
        RequiredLicenseFeatures = [LicenseFeature.AutoCADImport, LicenseFeature.AutoCAD2DImport, LicenseFeature.AutoCAD3DImport];

        Extensions = ".dxf, .dwg, .dwf, .dwfx";
        // The pattern is anchored at the end, so "plan.dwg" matches but "plan.dwg.bak" does not.
        ExtensionRegexPattern = @"\.(dxf|dwg|dwf|dwfx)$";

        Options = autoCADOptions;
        verifyingFor3D = false;
    }

    /// <summary>
    /// Static, so one initialization covers every instance; it is set by UtilityInitializeFor3D and
    /// read by Utility3DModelLayoutImport.
    /// </summary>
    private static bool is3DutilityInitialized;

    public AutoCADOptions Options { get; }

    public virtual DocumentTypes DocumentTypes { get => Options.DocumentTypes; set => Options.DocumentTypes = value; }

    public virtual bool ImportHiddenObjects { get => Options.HiddenObjects; set => Options.HiddenObjects = value; }

    public virtual bool ImportWireframes { get => Options.Wireframes; set => Options.Wireframes = value; }

    /// <summary>
    /// Blocks the caller by waiting on the notifier the dispatcher returns for the injected event.
    /// </summary>
    static void ReportInformation(string informationMessage)
    {
        InformationEvent informationEvent = new(informationMessage);
        Database.GetEventDispatcher().InjectEventWithNotifier(informationEvent).Wait();
    }

    /// <summary>
    /// These three properties convert between enums by member name through Enum.Parse, which throws
    /// ArgumentException if the options value has no member of the same name in the target enum.
    /// </summary>
    private AutoCADRenderModelType RenderModelType => (AutoCADRenderModelType)Enum.Parse(typeof(AutoCADRenderModelType), Options.RenderModelType.ToString());
    private AutoCADUnits AutoCADDefaultUnits => (AutoCADUnits)Enum.Parse(typeof(AutoCADUnits), Options.AutoCADDefaultUnits.ToString());

    private AutoCADModelLayoutToPaperSpaceViewType ModelLayoutToPaperSpaceViewType => (AutoCADModelLayoutToPaperSpaceViewType)Enum.Parse(typeof(AutoCADModelLayoutToPaperSpaceViewType),
        Options.ModelLayoutToPaperSpaceViewType.ToString());

    private bool verifyingFor3D;

    private bool BlackAndWhite { get; set; }

    /// <summary>
    /// Reads the database for one layout, then takes one of two routes. For Import it names the
    /// database and attaches it to the scene held by the configurations model, using its real file
    /// name and modelling matrix. Otherwise it builds a new graphics model and adds it under
    /// displayName, and Dictionary.Add throws if that name is already present. A null database or a
    /// cancellation returns early, leaving errorMessage as the reader set it.
    /// </summary>
    void ImportHostApp(IEventAggregator events, string filePath, string displayName, ref Dictionary<string, GraphicsModel> graphicsModels,
        ImportConfigurationModel configurationModel, AutoCADLayout layout, Visualization3DOptions visualization3DOptions, out string errorMessage, CancellationToken cancellationToken = default)
    {
        ReadAutoCADDatabase(events, filePath, layout, out var errorDataAutoCADDatabase, out var autoCADDatabase, out errorMessage, cancellationToken);
        if (autoCADDatabase == null || cancellationToken.IsCancellationRequested)
            return;

        if (configurationModel.ImportAction == ImportAction.Import)
        {
            // With no display name given, the file name without its extension is used, so
            // "C:\d\plan.dwg" becomes "plan".
            ManagerBase.SetImportDisplayName(autoCADDatabase, displayName ?? ZlpPathHelper.GetFileNameWithoutExtension(filePath));
            configurationModel.ImportConfigurationsModel.Graphics3DModelForImport.AttachCADModelToScene(autoCADDatabase, configurationModel.ImportConfigurationsModel.RealFileName, configurationModel.ImportConfigurationsModel.ModellingMatrix, true);
        }
        else
        {
            Graphics3DModel.CreateGraphicsModel(events, autoCADDatabase, this, filePath, false, visualization3DOptions, out var graphicsModel, null, displayName: displayName);
            if (graphicsModel != null)
            {
                graphicsModel.errorData = errorDataAutoCADDatabase;
                graphicsModels.Add(displayName, graphicsModel);
            }
        }
    }

    /// <summary>
    /// Supplies the label for the render model type in the settings error message; a value outside
    /// the three cases yields null, which the ?. calls turn into an empty label.
    /// </summary>
    protected virtual object GetRenderModelTypeStringObject()
    {
        return RenderModelType switch
        {
            AutoCADRenderModelType.Auto => "Auto",
            AutoCADRenderModelType.Space3D => "3D Space",
            AutoCADRenderModelType.PaperSpace => "Paper Space",
            _ => default
        };
    }


    public override bool GetConfigurations(string filePath, Visualization2DOptions visualization2DOptions, Visualization3DOptions visualization3DOptions, out ImportConfigurationsModel importConfigurationsModel, out string errorMessage)
    {
        importConfigurationsModel = null;
        // Runs before the font directories and render model type are read from Options.
        InitializeOptions();
        // Get the font directories from the options
        string fontDirectories = string.Empty;
        if (!string.IsNullOrWhiteSpace(Options.FontDirectories))
            fontDirectories = Options.FontDirectories;
        AutoCADExchange.InitializeHPSNet();
        // Read the CAD model
        if (!AutoCADDatabase.OpenForRead(filePath, fontDirectories.Split([';']), RenderModelType, out var autoCADDatabase, out var errorData))
        {
            errorMessage = errorData.Message;
            return false;
        }

        // The document filter is checked against the whole file. Only3D fails when no layout is
        // 3D, and Only2D fails when any layout is 3D. In both cases the database is closed before
        // returning, because no configuration will hold it.
        if (Options.DocumentTypes == DocumentTypes.Only3D && !autoCADDatabase.hasLayout3D)
        {
            errorMessage = string.Format(Application.Current.TryFindResource("NoAutoCADDocumentsToDisplayForCurrentSettings").ToString(), $"\"{Application.Current.TryFindResource("Only3D")?.ToString()}\"", $"\"{GetRenderModelTypeStringObject()?.ToString()}\"");
            AutoCADDatabase.CloseDatabase(autoCADDatabase);
            return false;
        }
        else if (Options.DocumentTypes == DocumentTypes.Only2D && autoCADDatabase.hasLayout3D)
        {
            errorMessage = string.Format(Application.Current.TryFindResource("NoAutoCADDocumentsToDisplayForCurrentSettings").ToString(), $"\"{Application.Current.TryFindResource("Only2D")?.ToString()}\"", $"\"{GetRenderModelTypeStringObject()?.ToString()}\"");
            AutoCADDatabase.CloseDatabase(autoCADDatabase);
            return false;
        }

        importConfigurationsModel = new();
        var layouts = autoCADDatabase.layouts;
        // One configuration per layout, with the layout's position as its index. For example, a 3D
        // model layout followed by one paper layout gives index 0 as Document3D and index 1 as
        // Document2D, both sharing the open database.
        for (int i = 0; i < layouts.Count; i++)
            importConfigurationsModel.Configurations.Add(new AutoCADImportConfigurationModel(importConfigurationsModel, layouts[i].IsDocument3D ? DocumentType.Document3D : DocumentType.Document2D, default, i, layouts[i], autoCADDatabase));

        errorMessage = string.Empty;
        return true;
    }

    public static bool UtilityFor3DIsInitialized()
    {
        return is3DutilityInitialized;
    }

    public static bool UtilityInitializeFor3D(string exchangeDirectory)
    {
        // The flag is set before the helper runs, so it stays true even when the helper returns
        // false.
        is3DutilityInitialized = true;
        return AutoCADExchangeHelper.InitializeForPellenixApp(out var autoCADExchangeHelperDispose_error_message, false, exchangeDirectory);
    }

    public static void UtilityDisposeFor3D()
    {
        AutoCADExchangeHelper.Dispose();
    }

    public bool Utility3DModelLayoutImport(string filePath, out GraphicsModel graphicsModel, out string errorMessage)
    {
        graphicsModel = null;
        errorMessage = string.Empty;

        if (!is3DutilityInitialized)
            return false;

        // Once set here, the flag stays true for the rest of this instance's life.
        verifyingFor3D = true;
        string utilityFor3DPath = PathUtilities.GetComputerTemporaryDirectory("Teigha", true);
        if (!ZlpIOHelper.DirectoryExists(utilityFor3DPath))
            ZlpIOHelper.CreateDirectory(utilityFor3DPath);

        AutoCADLayout autocadLayoutFor3DUtility = null;
        // The file is opened with no font directories and the Auto render type, whatever Options
        // holds. It is used only if it has a 3D layout whose first layout is named "Model". Every
        // early return closes the database and deletes the temporary directory.
        if (AutoCADDatabase.OpenForRead(filePath, [], AutoCADRenderModelType.Auto, out var autoCADDatabase, out var errorData) &&
                autoCADDatabase.hasLayout3D)
        {
            autocadLayoutFor3DUtility = autoCADDatabase.layouts[0];
            if (autocadLayoutFor3DUtility.Name != "Model")
            {
                AutoCADDatabase.CloseDatabase(autoCADDatabase);
                DirectoryUtilities.Delete(utilityFor3DPath);

                return false;
            }
        }

        if (autocadLayoutFor3DUtility == null)
        {
            AutoCADDatabase.CloseDatabase(autoCADDatabase);
            DirectoryUtilities.Delete(utilityFor3DPath);

            return false;
        }

        try
        {
            // The configuration is built on its own, outside any configurations model, and the
            // import uses a fresh event aggregator and default 3D options.
            var importConfigurationModel = new AutoCADImportConfigurationModel(new ImportConfigurationsModel(), DocumentType.Document3D, default, 0, autocadLayoutFor3DUtility, autoCADDatabase);

            Dictionary<string, GraphicsModel> graphicsModels = new();

            ImportHostApp(new EventAggregator(), filePath, importConfigurationModel.ConfigurationDisplayName, ref graphicsModels, importConfigurationModel, importConfigurationModel.layout, new(), out errorMessage);
            // First throws if the import added no model; the catch shows the exception in a
            // message box and rethrows it, and finally still closes the database and deletes the
            // directory.
            graphicsModel = graphicsModels.First().Value;
        }
        catch (Exception exception)
        {
            MessageBox.Show("Exception = " + exception);
            throw;
        }
        finally
        {
            AutoCADDatabase.CloseDatabase(autoCADDatabase);
            DirectoryUtilities.Delete(utilityFor3DPath);
        }

        return true;
    }

    public HPS.Exchange.ImportOptionsKit GetImportOptionsKit()
    {
        // The true-color mode comes from BlackAndWhite, and the hidden-object and wireframe modes
        // come from Options through the interface properties.
        return HPS.Exchange.ImportOptionsKit.GetDefault()
            .SetTrueColorMode(BlackAndWhite)
            .SetBRepMode(HPS.Exchange.BRepMode.BRepAndTessellation)
            .SetHiddenObjects(ImportHiddenObjects)
            .SetWireframes(ImportWireframes);
    }

    public override void UpdateOptionModel(Models.Options.OptionModel changedOptionModel)
    {
        // The base update runs first, then UpdateOptions is given this model's Options object.
        base.UpdateOptionModel(changedOptionModel);
        UpdateOptions(Options);
    }

    public override ImportModel Copy()
    {
        return Copy(new AutoCADImportModel());
    }

    /// <summary>
    /// Chains to the main constructor with new default options.
    /// </summary>
    public AutoCADImportModel() : this(new()) { }
}
