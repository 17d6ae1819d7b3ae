using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Caliburn.Micro;
using SpinFire.Common.Interfaces;
using SpinFire.Common.Messages;
using SpinFire.Common.Messages.Export;
using SpinFire.Common.Messages.Scripting;
using SpinFire.Common.Models;
using SpinFire.Common.Transactions;
using SpinFire.Common.Utilities;
using SpinFire.Common.ViewModels;
using SpinFire.Common.MinimizableWindow;
using SpinFire.Graphics;
using SpinFire.Graphics.Messages;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Export;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Export;
using SpinFire.Scripting.Messages;
using SpinFire.UI.Graphics.Utilities;
using SpinFire.UI.Options.ViewModels;
using SpinFire.Viewer.Models;

namespace SpinFire.Viewer.ViewModels;

/// <summary>
/// The fields the main view model's pieces share, the members the main program calls through the
/// pipe (IMasterToSlaveCommunication) and the helpers the pieces call.
/// </summary>
public partial class MainViewModel : IHandle<IncreaseChangeCounterMessage>, IHandle<DecreaseChangeCounterMessage>, IHandle<ResetChangeCounterMessage>,
    IHandle<SpinFire.UI.Graphics.Messages.ContextMenuMessage>
{
    /// <summary>Size of the square a frame rate is measured on while no view is shown.</summary>
    private const int DefaultFrameSize = 512;

    private readonly ICustomMainWindowManager _windowManager;
    private readonly IEventAggregator _eventAggregator;
    private readonly CancellationTokenSource _cancellationTokenSource;
    private readonly ManualResetEvent _doneEvent;
    private readonly List<string> _processedFiles;
    private readonly object _frameRateLock;
    private readonly List<Window> _disabledWindows;
    private readonly MinimizableWindowsHandler _minimizableWindowsHandler;
    private readonly Stopwatch _frameStopwatch = Stopwatch.StartNew();
    private ServiceHost _masterToSlaveServiceHost;
    private MasterToSlaveScriptCommunication _scriptCommunication;
    private bool _isDisabledByDialog;
    private bool _isBusy;
    private bool _canNotifyOfChanges;
    private bool _isSaving;
    /// <summary>The locks the saves keep on the written .ACT3D files, so a later save of the same path finds its own lock.</summary>
    private readonly ExportConfigurationModel _exportConfigurationModel = new ExportConfigurationModel();
    private bool _hasBeenSaved;
    private int _savedActionCount;
    /// <summary>Changes that are no undo step (markups deleted or added back, subassemblies loaded or removed).</summary>
    private int _changeCounter;
    private bool _isMainApplicationActivated;
    private bool _disposed;
    private Task graphicsViewTask;

    public ReaderWriterLockSlim ViewerLayoutReaderWriterLockSlim { get; }

    public BusyIndicatorViewModel BusyIndicatorViewModel { get; }

    public ImportersViewModel ImportersViewModel { get; }

    /// <summary>The log lines of this viewer, shown by the output and the errors panels.</summary>
    public List<EventHandlerModel> EventLogNotes { get; } = new List<EventHandlerModel>();

    public string FilePath { get; private set; }

    public string CentroDocumentShareLink { get; private set; }

    public string ResourceVersionKey { get; private set; }

    public string TenantId { get; private set; }

    public string PartKey { get; private set; }

    public string VersionNumber { get; private set; }

    public string ProjectName { get; private set; }

    public bool IsLoadedLocally { get; private set; }

    public bool IsVisualize { get; private set; }

    public bool HasResourceKey => !string.IsNullOrEmpty(ResourceVersionKey);

    public bool IsReloadingDocument { get; private set; }

    public bool IsViewerVisible { get; private set; } = true;

    /// <summary>True while a processing (started/finished messages) runs.</summary>
    public bool IsExecuting { get; private set; }

    public DocumentViewModel ActiveDocumentViewModel => (ActiveItem as CADFileViewModel)?.ActiveItem as DocumentViewModel;

    public Graphics3DModel ActiveGraphics3DModel => ActiveDocumentViewModel?.InteractiveCanvas.GraphicsModel as Graphics3DModel;

    private Dictionary<string, GraphicsModel> GraphicsModelsByName => (ActiveItem as CADFileViewModel)?.GetAllGraphicsModels() ?? new Dictionary<string, GraphicsModel>();

    public bool IsShattered => GraphicsModelsByName.Values.OfType<Graphics3DModel>().Any(model => model.IsShattered);

    private IEnumerable<DocumentViewModel> Documents => (ActiveItem as CADFileViewModel)?.Items.Cast<DocumentViewModel>() ?? Enumerable.Empty<DocumentViewModel>();

    private TransactionManager ActiveTransactionManager => ActiveDocumentViewModel?.InteractiveCanvas.GraphicsModel?.TransactionManager;

    #region Start and loading

    /// <summary>Loads the start-up state: the import options and the busy indicator.</summary>
    private void InitializeApplication()
    {
        _canNotifyOfChanges = true;
        _doneEvent.Set();
    }

    private bool InitializeGraphicsManagerTask()
    {
        // The renderer is created with the first model; here only the import models are read.
        return ImportUtilities.GetImportModels().Count > 0;
    }

    private void CloseDoneEvent()
    {
        _doneEvent.Set();
    }

    /// <summary>
    /// Imports the file with its licensed import model and opens its documents in a new file tab.
    /// </summary>
    private bool LoadFileTask(string filePath, bool loadOnlyAssemblyTree, DateTime startTime, OpenFileMessage.PerformanceMode? preset, List<OptionModelData> optionsData)
    {
        var client = SlaveToMasterCustomServiceClient;
        if (!ImportUtilities.GetLicensedImportModel(filePath, out var importModel, out var errorMessage))
        {
            _ = UpdateLogList(new EventHandlerModel(EventHandlerModel.EventType.Error, DateTime.Now.ToString(), null, errorMessage));
            PipeChannelUtilities.ExecuteSafe(client, c => c.OpenFileFailed(filePath));
            return false;
        }

        // The open's preset (Custom comes as option data) and option data apply to this load only;
        // the preset's options are put back after it.
        var presetApplied = preset.HasValue && preset != OpenFileMessage.PerformanceMode.Custom && ImportUtilities.IsAffectedByPresets(importModel, filePath);
        if (presetApplied)
            ImportersViewModel.SetPerformanceOnLoadFile(importModel, (ImporterPerformancePresetOptionModel.PerformanceMode)preset.Value, saveSettings: false);
        importModel.CopyOptions(optionsData);

        _eventAggregator.PublishOnUIThread(new ProcessingStartedMessage(ZlpPathHelperName(filePath), false, CancelCommand));
        var imported = importModel.ImportGraphicsModels(_eventAggregator, filePath, loadOnlyAssemblyTree, new ProgressNotifierModel(_eventAggregator, 0, 1),
            VisualizationUtilities.Visualization2DOptions, VisualizationUtilities.Visualization3DOptions, out var graphicsModelsByName, out errorMessage,
            cancellationToken: _cancellationTokenSource.Token);
        _eventAggregator.PublishOnUIThread(new ProcessingFinishedMessage());
        if (presetApplied)
            ImportersViewModel.RestoreOptions();

        if (!imported || graphicsModelsByName == null || graphicsModelsByName.Count == 0)
        {
            _ = UpdateLogList(new EventHandlerModel(EventHandlerModel.EventType.Error, DateTime.Now.ToString(), null, errorMessage));
            if (_cancellationTokenSource.IsCancellationRequested)
                PipeChannelUtilities.ExecuteSafe(client, c => c.OpenFileCancelled(filePath));
            else
                PipeChannelUtilities.ExecuteSafe(client, c => c.OpenFileFailed(filePath));
            return false;
        }

        FilePath = filePath;
        _processedFiles.Add(filePath);
        Execute.OnUIThread(() =>
        {
            var cadFileViewModel = new CADFileViewModel { DisplayName = ZlpPathHelperName(filePath) };
            cadFileViewModel.InitializeDocumentViewModels(client, _windowManager, _eventAggregator, filePath, !loadOnlyAssemblyTree, graphicsModelsByName, this);
            ActivateItem(cadFileViewModel);
        });

        _hasBeenSaved = CanOpenFilesFromFileView();
        _ = PipeChannelUtilities.ExecuteSafe(client, c => c.OpenedFile(filePath, PartKey, ResourceVersionKey, VersionNumber, ProjectName, DateTime.Now - startTime, false));
        return true;
    }

    private static string ZlpPathHelperName(string filePath) => ZetaLongPaths.ZlpPathHelper.GetFileNameFromFilePath(filePath);

    /// <summary>Reopens the file of the version picked in the version history.</summary>
    public async Task ReloadDocumentAsync(SelectedDocumentVersionMessage message)
    {
        IsReloadingDocument = true;
        try
        {
            await Execute.OnUIThreadAsync(() => CloseActiveItems());
            PartKey = message.PartKey;
            ResourceVersionKey = message.VersionKey;
            VersionNumber = message.VersionNumber;
            graphicsViewTask = Task.Run(() => LoadFileTask(message.FilePath, false, DateTime.Now, null, null));
            await graphicsViewTask;
        }
        finally
        {
            IsReloadingDocument = false;
        }
    }

    private void CloseActiveItems()
    {
        foreach (var item in Items.ToList())
        {
            DeactivateItem(item, true);
        }
    }

    private void OnApplicationActivated(object sender, EventArgs e)
    {
        _ = PipeChannelUtilities.ExecuteSafe(SlaveToMasterCustomServiceClient, c => c.ViewerActivated());
    }

    /// <summary>Gives the master this viewer's window, which it shows in the document's tab.</summary>
    protected override void OnViewLoaded(object view)
    {
        base.OnViewLoaded(view);
        if (Window.GetWindow(view as DependencyObject) is Window window)
        {
            _ = PipeChannelUtilities.ExecuteSafe(SlaveToMasterCustomServiceClient, c => c.CreateChannel(new System.Windows.Interop.WindowInteropHelper(window).Handle.ToInt32()));
        }
    }

    #endregion

    #region State and log

    /// <summary>Adds a line to the log and tells the panels (LogMessage from this screen).</summary>
    private Task UpdateLogList(EventHandlerModel eventHandlerModel)
    {
        return Execute.OnUIThreadAsync(() =>
        {
            EventLogNotes.Add(eventHandlerModel);
            _eventAggregator.PublishOnUIThread(new LogMessage(this));
        });
    }

    private void RefreshState()
    {
        NotifyOfPropertyChange(() => ActiveDocumentViewModel);
        NotifyOfPropertyChange(() => IsShattered);
    }

    /// <summary>Frames per second since the previous measurement (the view size only bounds the count).</summary>
    private int CalculateFrameRate(System.Drawing.Size size)
    {
        var elapsed = _frameStopwatch.Elapsed.TotalSeconds;
        _frameStopwatch.Restart();
        return size.IsEmpty || elapsed <= 0 ? 0 : (int)Math.Round(1 / elapsed);
    }

    private void UpdateActiveListOfDeviceModels()
    {
        NotifyOfPropertyChange(() => ActiveGraphics3DModel);
    }

    private void RecalculateCanUndoRedo()
    {
        _ = PipeChannelUtilities.ExecuteSafe(SlaveToMasterCustomServiceClient, c => c.UpdateUndoRedoLists());
    }

    private List<TransactionType> GetUndoTransactionTypes()
    {
        return ActiveTransactionManager?.GetChanges().AsEnumerable().Reverse().Select(t => t.TransactionType).ToList() ?? new List<TransactionType>();
    }

    private List<TransactionType> GetRedoTransactionTypes()
    {
        return ActiveTransactionManager?.GetRedoActions().Select(t => t.TransactionType).ToList() ?? new List<TransactionType>();
    }

    public void Handle(CancelButtonEnabledMessage message)
    {
        _ = PipeChannelUtilities.ExecuteSafe(SlaveToMasterCustomServiceClient, c => c.UpdateCancelButtonIsEnabled(message.IsEnabled));
    }

    public void Handle(AddGraphicsModelsAsNewDocumentsMessage message)
    {
        if (ActiveItem is not CADFileViewModel cadFileViewModel)
            return;

        cadFileViewModel.AddDocuments(SlaveToMasterCustomServiceClient, _windowManager, _eventAggregator, FilePath, true, message.GraphicsModelsByName,
            VisualizationUtilities.Visualization2DOptions, VisualizationUtilities.Visualization3DOptions, true);
        cadFileViewModel.ActivateLastItem();
        NotifyOfChanges();
    }

    /// <summary>
    /// Opens the context menu named by the message (ContextMenus.xaml) at the mouse, its items
    /// acting on the message's data context.
    /// </summary>
    public void Handle(SpinFire.UI.Graphics.Messages.ContextMenuMessage message)
    {
        if (Application.Current?.TryFindResource(message.ResourceName) is System.Windows.Controls.ContextMenu contextMenu)
        {
            contextMenu.DataContext = message.DataContext;
            contextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.MousePoint;
            contextMenu.IsOpen = true;
        }
    }

    #endregion

    #region IMasterToSlaveCommunication

    public Task<bool> HasBeenSaved() => Task.FromResult(_hasBeenSaved);

    public Task<bool> IsSaving() => Task.FromResult(_isSaving);

    private int ActionCount => GraphicsModelsByName.Values.Sum(model => model.RecentActionCount) + _changeCounter;

    public void Handle(IncreaseChangeCounterMessage message)
    {
        _changeCounter++;
        RecalculateCanUndoRedo();
    }

    public void Handle(DecreaseChangeCounterMessage message)
    {
        _changeCounter--;
        RecalculateCanUndoRedo();
    }

    /// <summary>Published once the document itself was written: what it holds now counts as saved.</summary>
    public void Handle(ResetChangeCounterMessage message)
    {
        _savedActionCount = ActionCount;
        RecalculateCanUndoRedo();
    }

    public Task<bool> HasUnsavedChanges() => Task.FromResult(ActionCount != _savedActionCount);

    public Task OnBeforeDocumentClose() => Execute.OnUIThreadAsync(() =>
    {
        foreach (var document in Documents)
            document.OnBeforeDocumentClose();
    });

    /// <summary>The viewer ends with the main program.</summary>
    public Task SubscribeOnParentProcessExited(int parentProcessId)
    {
        try
        {
            var parent = Process.GetProcessById(parentProcessId);
            parent.EnableRaisingEvents = true;
            parent.Exited += (sender, args) => Execute.OnUIThread(() => Application.Current.Shutdown());
        }
        catch (ArgumentException)
        {
            Execute.OnUIThread(() => Application.Current.Shutdown());
        }

        return Task.CompletedTask;
    }

    /// <summary>The viewer reads its licence itself; the panels are told to read it again.</summary>
    public Task SetLicense(string licenseType) => _eventAggregator.PublishOnUIThreadAsync(new LicenseStatusChangedMessage());

    public Task<bool> InitializeGraphicsManager() => Task.Run(InitializeGraphicsManagerTaskCommand);

    public Task LoadFile(string filePath, bool loadOnlyAssemblyTree, DateTime startTime, int busyIndicatorWindowHandle, string resourceVersionId = null,
        string partId = null, string versionNumber = null, string projectName = null, bool isLoadedLocally = false, bool isVisualize = false,
        OpenFileMessage.PerformanceMode? preset = null, List<OptionModelData> optionsData = null)
    {
        ResourceVersionKey = resourceVersionId;
        PartKey = partId;
        VersionNumber = versionNumber;
        ProjectName = projectName;
        IsLoadedLocally = isLoadedLocally;
        IsVisualize = isVisualize;
        // The load runs on after the call returns, so that the viewer takes the master's calls
        // (cancel, close) meanwhile; it reports OpenedFile, OpenFileFailed or OpenFileCancelled.
        graphicsViewTask = Task.Run(() => LoadFileTask(filePath, loadOnlyAssemblyTree, startTime, preset, optionsData));
        return Task.CompletedTask;
    }

    public void UpdateResourceVersionKey(string resourceVersionKey, string tenantId)
    {
        ResourceVersionKey = resourceVersionKey;
        TenantId = tenantId;
    }

    public void UpdateResourcePath(string filePath, string resourceVersionKey, string resourceVersionNumber)
    {
        if (resourceVersionKey != ResourceVersionKey)
            return;

        FilePath = filePath;
        VersionNumber = resourceVersionNumber;
        Execute.OnUIThread(() => (ActiveItem as CADFileViewModel)?.UpdateFilePath(filePath));
    }

    public Task ExportFile(string exchangeExportModelName, string saveFilePath) => _eventAggregator.PublishOnUIThreadAsync(new ExportCADMessage(exchangeExportModelName, saveFilePath));

    public Task ExportImage() => _eventAggregator.PublishOnUIThreadAsync(new ExportImageMessage());

    /// <summary>The hardcopy options (with the file to write) are asked for here, then the view is written as PDF or PostScript.</summary>
    public Task ExportHardcopy() => Execute.OnUIThreadAsync(() =>
    {
        var graphicsModel = ActiveDocumentViewModel?.InteractiveCanvas.GraphicsModel;
        if (graphicsModel == null)
            return;

        var hardcopyExportModel = new UI.Graphics.Models.Export.HardcopyExportModel(FilePath, graphicsModel);
        if (_windowManager.ShowDialog(new ExportViewModel(_windowManager, _eventAggregator, hardcopyExportModel, false, graphicsModel)) == true
            && !hardcopyExportModel.ExportFile(out var errorMessage))
            ShowExportFailed(hardcopyExportModel.SaveFilePath, errorMessage);
    });

    public Task ExportPartsList() => _eventAggregator.PublishOnUIThreadAsync(new ExportPartsListMessage());

    // The main program asked for the options (kept in the export settings) and the file; the export
    // models run here as the converter runs them.
    public Task Export3DPDF(string saveFilePath) => RunExport(saveFilePath, (GraphicsModel graphicsModel, out string errorMessage) =>
        new UI.Graphics.Models.Export.PDF3DExportModel(FilePath) { SaveFilePath = saveFilePath }.ExportFile(graphicsModel, out errorMessage));

    public Task ExportAutoCAD(string saveFilePath) => RunExport(saveFilePath, (GraphicsModel graphicsModel, out string errorMessage) =>
        new UI.Graphics.Models.Export.AutoCADExportModel(FilePath) { SaveFilePath = saveFilePath }.ExportAll(GraphicsModelsByName, out errorMessage));

    public Task ExportHSF(string saveFilePath) => RunExport(saveFilePath, (GraphicsModel graphicsModel, out string errorMessage) =>
        new UI.Graphics.Models.Export.HSFExportModel(FilePath) { SaveFilePath = saveFilePath }.ExportFile(graphicsModel, out errorMessage));

    public Task ExportPRC(string saveFilePath) => RunExport(saveFilePath, (GraphicsModel graphicsModel, out string errorMessage) =>
        new UI.Graphics.Models.Export.PRCExportModel(FilePath) { SaveFilePath = saveFilePath }.ExportFile(graphicsModel, out errorMessage));

    private delegate bool ExportRun(GraphicsModel activeGraphicsModel, out string errorMessage);

    /// <summary>
    /// Runs an export of the open file on a background task, as the CAD exports do, and reports a
    /// failure with the writer's message.
    /// </summary>
    private Task RunExport(string saveFilePath, ExportRun export)
    {
        var graphicsModel = ActiveDocumentViewModel?.InteractiveCanvas.GraphicsModel;
        if (graphicsModel != null)
        {
            Task.Factory.StartNew(() =>
            {
                if (!export(graphicsModel, out var errorMessage))
                    ShowExportFailed(saveFilePath, errorMessage);
            }, TaskCreationOptions.LongRunning);
        }

        return Task.CompletedTask;
    }

    private static void ShowExportFailed(string saveFilePath, string errorMessage) => Execute.OnUIThread(() =>
        SpinFire.Controls.MessageBox.MessageBox.Show(string.Format(Application.Current.TryFindResource("FailedToExportFile").ToString(), saveFilePath),
            Application.Current.TryFindResource("Error").ToString(), MessageBoxButton.OK, MessageBoxImage.Error, errorMessage, false));

    public void Close()
    {
        Execute.OnUIThread(() => Application.Current.Shutdown());
    }

    /// <summary>
    /// The main program changed the named settings section: it is read again and what reads it here
    /// hears of it (its importer's options too); the common settings, which the lookup leaves out,
    /// are read again with the language.
    /// </summary>
    public Task RefreshSettings(string settingsSectionName) => Execute.OnUIThreadAsync(() =>
    {
        var settings = SettingsExtensions.GetApplicationSettingsByName(settingsSectionName);
        if (settings == null)
        {
            RefreshSettingsCommand();
            settings = SpinFire.Common.Properties.Settings.Default;
        }
        else
        {
            settings.Reload();
            ImportUtilities.RefreshSettings(settings);
        }

        _eventAggregator.PublishOnUIThread(new RefreshSettingsMessage(this, settings));
    });

    public Task UpdateLanguage() => Execute.OnUIThreadAsync(RefreshSettingsCommand);

    public Task UpdateTheme() => Execute.OnUIThreadAsync(ChangeThemeCommand);

    public Task UpdateLogin(bool isVisualize)
    {
        IsVisualize = isVisualize;
        SaveSettings();
        return Task.CompletedTask;
    }

    public Task ViewIsVisibleChanged(bool visible)
    {
        IsViewerVisible = visible;
        return Task.CompletedTask;
    }

    /// <summary>
    /// Saves all documents of the file as .ACT3D (a path is asked for when there is none, on Save As
    /// and Save a Copy) and reports the saved file to the main program.
    /// </summary>
    public async Task SaveFile(SaveFileMessage.SaveType saveType, string savePath = null, bool closeTab = false, bool setSavedStatus = true, bool awaitTask = false)
    {
        if (_isSaving || ActiveDocumentViewModel == null)
            return;

        var filePath = savePath;
        if (filePath == null && (saveType != SaveFileMessage.SaveType.Save || !CanOpenFilesFromFileView()))
        {
            await Execute.OnUIThreadAsync(() => filePath = SpinFire.Controls.FileFolderPicker.FileFolderPicker.SaveFile(
                ZetaLongPaths.ZlpPathHelper.GetFileNameWithoutExtension(FilePath) + ".ACT3D", null, ".ACT3D", "ACT3D|*.ACT3D"));
            if (string.IsNullOrEmpty(filePath))
                return;
        }

        filePath ??= FilePath;
        var saveTask = Task.Run(() => SaveFile(filePath, true, saveType == SaveFileMessage.SaveType.SaveACopy || !setSavedStatus));
        var saved = await saveTask;
        // A save without the saved status (the master's copy for Centro) leaves the document as it was.
        if (saved && saveType != SaveFileMessage.SaveType.SaveACopy && setSavedStatus)
        {
            FilePath = filePath;
            _hasBeenSaved = true;
            _savedActionCount = ActionCount;
            Execute.OnUIThread(() => (ActiveItem as CADFileViewModel)?.UpdateFilePath(filePath));
            PipeChannelUtilities.ExecuteSafe(SlaveToMasterCustomServiceClient, c => c.SavedFile(filePath, null, PartKey, ResourceVersionKey, VersionNumber, ProjectName,
                default, true, closeTab || saveType == SaveFileMessage.SaveType.SaveClose, false));
        }
    }

    /// <summary>Writes all documents of the file to the path as one .ACT3D file.</summary>
    public Task<bool> SaveFile(string saveFilePath, bool replaceExistingFile = false) => SaveFile(saveFilePath, replaceExistingFile, false);

    /// <summary>The same; a copy keeps the lock of the document's file and none on itself.</summary>
    private Task<bool> SaveFile(string saveFilePath, bool replaceExistingFile, bool isCopy)
    {
        if (string.IsNullOrEmpty(saveFilePath) || (!replaceExistingFile && ZetaLongPaths.ZlpIOHelper.FileExists(saveFilePath)))
            return Task.FromResult(false);

        _isSaving = true;
        try
        {
            var models = GraphicsModelsByName;
            var activeModel = ActiveDocumentViewModel?.InteractiveCanvas.GraphicsModel;
            _exportConfigurationModel.KeepSourceFilesLock = isCopy;
            var saved = new PellenixExportModel(saveFilePath, new PellenixOptions(), IsShattered)
                .ExportFile(saveFilePath, models, activeModel, out _, out var errorMessage, false, _exportConfigurationModel);
            if (!saved)
                _ = UpdateLogList(new EventHandlerModel(EventHandlerModel.EventType.Error, DateTime.Now.ToString(), null, errorMessage));
            return Task.FromResult(saved);
        }
        finally
        {
            _isSaving = false;
        }
    }

    /// <summary>Saves a copy in a temporary folder for an e-mail attachment and returns its path (null when it failed).</summary>
    public async Task<string> SaveFileForEmail()
    {
        // A folder of its own: the main program deletes the folder holding the copy once it is sent.
        var filePath = ZetaLongPaths.ZlpPathHelper.Combine(DirectoryUtilities.CreateTempDirectory("Email", true), ZetaLongPaths.ZlpPathHelper.GetFileNameWithoutExtension(FilePath) + ".ACT3D");
        return await Task.Run(() => SaveFile(filePath, true, true)) ? filePath : null;
    }

    public Task SetSavedStatus()
    {
        _hasBeenSaved = true;
        _savedActionCount = ActionCount;
        return Task.CompletedTask;
    }

    public Task UpdateVersionHistory(string centroResourceVersionNumber)
    {
        VersionNumber = centroResourceVersionNumber;
        return Task.CompletedTask;
    }

    public Task Print(PrintMessage.PrintType printType) => PrintAsync(printType);

    public Task Snapshot(SnapshotMessage.SnapshotType snapshotType) => _eventAggregator.PublishOnUIThreadAsync(new SnapshotMessage(snapshotType));

    public void ImportFiles(string[] filePaths)
    {
        foreach (var filePath in filePaths)
            _ = ImportFile(filePath, ActiveDocumentViewModel?.InteractiveCanvas.GraphicsModel);
    }

    /// <summary>Imports the file into the given model (the active one when none is given).</summary>
    public Task<bool> ImportFile(string filePath, GraphicsModel graphicsModel = null)
    {
        graphicsModel ??= ActiveDocumentViewModel?.InteractiveCanvas.GraphicsModel;
        if (graphicsModel is not Graphics2DModel graphics2DModel)
            return Task.FromResult(false);

        return Task.Run(() => graphics2DModel.ImportFile(filePath, _eventAggregator, new ProgressNotifierModel(_eventAggregator, 0, 1),
            VisualizationUtilities.Visualization2DOptions, VisualizationUtilities.Visualization3DOptions, ImportUtilities.GetImportModels(), _cancellationTokenSource.Token));
    }

    /// <summary>
    /// Adds each file's documents to the open file as new tabs (without files, the file is asked
    /// for first); Empty3D and Empty2D add an empty document of that kind instead.
    /// </summary>
    public Task AddDocuments(string[] filePaths, AddDocumentsMessage.AddDocumentType addDocumentType) => Task.Run(() =>
    {
        if (addDocumentType != AddDocumentsMessage.AddDocumentType.FromFiles)
        {
            Execute.OnUIThread(() =>
            {
                var graphicsModel = CreateEmptyGraphicsModel(addDocumentType == AddDocumentsMessage.AddDocumentType.Empty3D);
                Handle(new AddGraphicsModelsAsNewDocumentsMessage(new Dictionary<string, GraphicsModel> { { graphicsModel.DocumentName, graphicsModel } }));
            });
            return;
        }

        if (filePaths == null)
        {
            string pickedFilePath = null;
            Execute.OnUIThread(() => pickedFilePath = OpenFileCommandMethod());
            filePaths = string.IsNullOrEmpty(pickedFilePath) ? new string[0] : new[] { pickedFilePath };
        }

        foreach (var filePath in filePaths)
        {
            if (!ImportUtilities.GetLicensedImportModel(filePath, out var importModel, out var errorMessage)
                || !importModel.ImportGraphicsModels(_eventAggregator, filePath, false, new ProgressNotifierModel(_eventAggregator, 0, 1),
                    VisualizationUtilities.Visualization2DOptions, VisualizationUtilities.Visualization3DOptions, out var graphicsModelsByName, out errorMessage))
            {
                _ = UpdateLogList(new EventHandlerModel(EventHandlerModel.EventType.Error, DateTime.Now.ToString(), null, errorMessage));
                continue;
            }

            Execute.OnUIThread(() => Handle(new AddGraphicsModelsAsNewDocumentsMessage(graphicsModelsByName)));
        }
    });

    /// <summary>An empty 3D document, or a 2D document of no drawings, for the open file.</summary>
    private GraphicsModel CreateEmptyGraphicsModel(bool is3D)
    {
        var name = Application.Current.TryFindResource("NewDocument").ToString();
        if (is3D)
            return new Graphics3DModel(_eventAggregator, name, null, VisualizationUtilities.Visualization3DOptions, null, false, false) { FilePath = FilePath };

        var model = HPS.Factory.CreateModel();
        var view = HPS.Factory.CreateView(name);
        view.AttachModel(model);
        return new Graphics2DModel(model, view, true, FilePath, name, VisualizationUtilities.Visualization2DOptions);
    }

    public Task OnBusyStatusChanged(bool isBusy)
    {
        _isBusy = isBusy;
        return Task.CompletedTask;
    }

    /// <summary>While the main program shows a dialog, the viewer's other windows take no input.</summary>
    public Task DisableOpenedWindowsByDialog(bool disable) => Execute.OnUIThreadAsync(() =>
    {
        _isDisabledByDialog = disable;
        if (disable)
        {
            _disabledWindows.AddRange(Application.Current.Windows.Cast<Window>().Where(window => window.IsEnabled && window != Application.Current.MainWindow));
            _disabledWindows.ForEach(window => window.IsEnabled = false);
        }
        else
        {
            _disabledWindows.ForEach(window => window.IsEnabled = true);
            _disabledWindows.Clear();
        }
    });

    public Task<bool> IsUndoRedoDisabled() => Task.FromResult(IsUndoRedoDisabledCommand());

    public Task Undo(int count) => Execute.OnUIThreadAsync(() =>
    {
        for (var i = 0; i < count && ActiveTransactionManager?.CanUndo == true; i++)
            ActiveTransactionManager.Undo();
    });

    public Task Redo(int count) => Execute.OnUIThreadAsync(() =>
    {
        for (var i = 0; i < count && ActiveTransactionManager?.CanRedo == true; i++)
            ActiveTransactionManager.Redo();
    });

    public Task<List<TransactionType>> GetUndoList() => GetUndoTransactionTypesAsync();

    public Task<List<TransactionType>> GetRedoList() => GetRedoTransactionTypesAsync();

    public Task CancelProcessing() => Execute.OnUIThreadAsync(CancelCommand);

    public Task ProcessingFinished() => NotifyOfProcessingFinishedAsync();

    public Task UpdateScreenMode(ApplicationProperties.ScreenMode mode)
    {
        ApplicationProperties.CurrentScreenMode = mode;
        return Execute.OnUIThreadAsync(ChangeScreenModeCommand);
    }

    public Task ResetViewerLayout() => _eventAggregator.PublishOnUIThreadAsync(new ResetViewerLayoutMessage());

    public Task UpdatePanelsVisibilityAsync(Dictionary<UpdatePanelVisibilityMessage.PanelType, bool> panelsVisibilityByType) => Execute.OnUIThreadAsync(() =>
    {
        foreach (var panelVisibility in panelsVisibilityByType)
            _eventAggregator.PublishOnUIThread(new SetPanelVisibilityMessage(panelVisibility.Key, panelVisibility.Value));
    });

    public Task SaveDefaultLayoutSettingsAsync() => Execute.OnUIThreadAsync(SaveDefaultSettingsCommand);

    public Task StopPythonNETScript() => _eventAggregator.PublishOnUIThreadAsync(new StopPythonNETScriptMessage());

    public Task RemoveScript(string scriptPath) => Execute.OnUIThreadAsync(() => ActiveDocumentViewModel?.ToolBarPanelViewModel.ScriptViewModel.RemoveScript(scriptPath));

    public Task ClearScripts() => Execute.OnUIThreadAsync(ClearScriptsCommand);

    public Task AddScript(string scriptPath) => Execute.OnUIThreadAsync(() => ActiveDocumentViewModel?.ToolBarPanelViewModel.ScriptViewModel.AddExistingScript(scriptPath));

    public Task SetKeyboardFocusToViewer() => Execute.OnUIThreadAsync(SetKeyboardFocusToViewerCommand);

    public Task SetMainApplicationActivated(bool isActivated)
    {
        _isMainApplicationActivated = isActivated;
        return Task.CompletedTask;
    }

    #endregion

    #region Dispose

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    private void Dispose(bool disposing)
    {
        if (_disposed)
            return;

        _disposed = true;
        if (!disposing)
            return;

        _eventAggregator.Unsubscribe(this);
        _cancellationTokenSource.Cancel();
        _masterToSlaveServiceHost?.Close();
        if (_slaveToMasterCommunication != null)
        {
            PipeChannelUtilities.ExecuteSafe(_slaveToMasterCommunication, c => c.OnClosing());
            SpinFire.Common.Services.ServiceClientWrapperBase<ISlaveToMasterCommunication>.DisposePipeChannel(_slaveToMasterCommunication);
            _slaveToMasterCommunication = null;
        }

        ViewerLayoutReaderWriterLockSlim.Dispose();
        _doneEvent.Dispose();
    }

    #endregion
}
