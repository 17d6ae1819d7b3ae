using Caliburn.Micro;
using SpinFire.Common.Interfaces;
using SpinFire.Common.Managers;
using SpinFire.Common.Messages;
using SpinFire.Common.MinimizableWindow;
using SpinFire.Common.Properties;
using SpinFire.Common.Services;
using SpinFire.Common.Utilities;
using SpinFire.Common.ViewModels;
using SpinFire.Controls.FileFolderPicker;
using SpinFire.Controls.Utilities;
using SpinFire.Graphics;
using SpinFire.Graphics.Messages;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Devices;
using SpinFire.Scripting.Messages;
using SpinFire.UI.Graphics.Utilities;
using SpinFire.UI.Options.ViewModels;
using SpinFire.Viewer.Interfaces;
using SpinFire.Viewer.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Configuration;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

using ZetaLongPaths;

namespace SpinFire.Viewer.ViewModels;

/// <summary>
/// Main window.
/// </summary>
public partial class MainViewModel : Conductor<IScreen>.Collection.OneActive, IMasterToSlaveCommunication, SpinFire.UI.Graphics.Interfaces.IMainViewModel, IDisposable,
    IHandle<ProcessingStartedMessage>, IHandle<ProcessingFinishedMessage>, IHandle<ProcessingValueMessage>, IHandle<ProcessingMessageMessage>,
    IHandle<ActivatedDocumentMessage>, IHandle<SelectedDocumentVersionMessage>, IHandle<UpdateLanguageMessage>, IHandle<CancelButtonEnabledMessage>,
    IHandle<SaveFileMessage>, IHandle<SectionAdd2DDocumentMessage>, IHandle<AddGraphicsModelsAsNewDocumentsMessage>, IHandle<UpdateShatteredMessage>,
    IHandle<NotifyOfUndoRedoChangedMessage>, IHandle<RefreshSettingsMessage>, IHandle<ScriptRemovedMessage>, IHandle<ScriptAddedMessage>
{
    #region Fields

    /// <summary>
    /// The sync root.
    /// </summary>
    private readonly object syncRoot = new object();

    #endregion

    #region Constructor and Destructor

    /// <summary>
    /// Object constructor.
    /// </summary>
    /// <param name="windowManager">Window manager.</param>
    /// <param name="events">Event aggregator.</param>
    [ImportingConstructor]
    public MainViewModel(ICustomMainWindowManager windowManager, IEventAggregator events)
    {
        // Store references to managers
        _windowManager = windowManager;
        _eventAggregator = events;

        // Create cancellation source
        _cancellationTokenSource = new CancellationTokenSource();

        // Subscribe to events
        _eventAggregator.Subscribe(this);

        // Create done indicator
        _doneEvent = new ManualResetEvent(false);

        // Create file holds processed files
        _processedFiles = [];

        // Create a new locker
        _frameRateLock = new object();

        // Create a ReaderWriterLock for accessing ViewerLayout
        ViewerLayoutReaderWriterLockSlim = new ReaderWriterLockSlim();

        // Create busy info
        BusyIndicatorViewModel = new BusyIndicatorViewModel(_eventAggregator, true);

        _disabledWindows = [];

        _minimizableWindowsHandler = new MinimizableWindowsHandler();

        // Create importers view model
        ImportersViewModel = new ImportersViewModel(windowManager, events);

        h.e();

        var sceneArgOptions = IdentifyPipeAndScene();

        // The host connection is set up only when a pipe was found and a scene path was given.
        // Otherwise the constructor never assigns the host client, so code that talks to the host
        // must handle a null client.
        if (sceneArgOptions.IsPipeFound && !String.IsNullOrEmpty(sceneArgOptions.ScenePath))
        {
            // We prepare a server order to handle our master commands from other app.
            _masterToSlaveServiceHost = Communication.CreateMasterToSlaveServiceHost(this, sceneArgOptions.ScenePath);
            // The host can only send commands once the service host is open. The client and the
            // script pipe below use the same scene path.
            _masterToSlaveServiceHost.Open();

            // We prepare the client to send process updates to our master app.              
            SlaveToMasterCustomServiceClient = new ServiceClientWrapper<ISlaveToMasterCommunication>("net.pipe://localhost/SpinFireSlaveToMaster/", sceneArgOptions.ScenePath).GetPipeChannel();

            // We prepare the pipe for script messages
            _scriptCommunication = new MasterToSlaveScriptCommunication(this, sceneArgOptions.ScenePath);
        }

        // The share link is taken whether or not a pipe was found.
        CentroDocumentShareLink = sceneArgOptions.CentroDocumentShareLink;

        // Notify about the license status
        _eventAggregator.PublishOnUIThread(new LicenseStatusChangedMessage());

        ApplicationProperties.InitAssemblyTreeDragAndDropAndTransformWithCopyEnabled();
        ApplicationProperties.InitPackingEnabled();

        // Through this handler, the application holds a reference to this view model for as long
        // as the subscription stays attached.
        Application.Current.Activated += OnApplicationActivated;
    }

    /// <summary>
    /// Cleanup and, if required, dispose.
    /// </summary>
    ~MainViewModel()
    {
        // Passing false follows the dispose pattern: when called from the finalizer, other managed
        // objects must not be touched.
        Dispose(false);
    }

    #endregion Constructor and Destructor

    #region Commands

    /// <summary>
    /// Save settings.
    /// </summary>
    private void SaveSettings()
    {
        ApplicationProperties.IsVisualize = IsVisualize;
        ApplicationProperties.UpdateCentroResources();
    }

    /// <summary>
    /// Command that opens a CAD file.
    /// </summary>
    /// <param name="filePath">
    /// Path to CAD file.
    /// </param>
    private void LoadSceneCommandMethod(string filePath)
    {
        LoadFileTask(filePath, false, DateTime.Now, null, null);
    }

    #endregion Commands

    #region Public Methods

    /// <summary>
    /// Shows a file picker that starts in the folder of the file.
    /// </summary>
    /// <returns>
    /// The picked file.
    /// </returns>
    private string OpenFileCommandMethod()
    {
        return FileFolderPicker.OpenFile(null, IOUtilities.GetPathWithoutPrefix(ZlpPathHelper.GetDirectoryPathNameFromFilePath(FilePath)), null, null, false, null, null);
    }

    internal static void MinimizableWindowPreviewKeyDown(object sender, HandledEventArgs eventArgs)
    {
        // Every key event is marked handled, so minimizable windows receive no key input through
        // this path.
        eventArgs.Handled = true;
    }

    /// <summary>
    /// Can the window be closed?
    /// </summary>
    /// <param name="arg">Window.</param>
    /// <returns>Result.</returns>
    private bool CanCloseActiveItem(Window arg)
    {
        // No window may close while _isDisabledByDialog is set. While _isBusy is set, only windows whose data context
        // is a busy indicator child may close.
        return !_isDisabledByDialog && (!_isBusy || arg.DataContext is IBusyIndicatorChild);
    }

    /// <summary>
    /// Update the frame rate.
    /// </summary>
    private void NewFrameRateEventCommand()
    {
        // Frame-rate updates are serialised on _frameRateLock. With no graphics model, a square of DefaultFrameSize by DefaultFrameSize
        // is used as the size.
        lock (_frameRateLock)
        {
            // Create Local Variable
            var localFrameRateInformation = new FrameRateInformation();

            // Get Size
            var size = ActiveDocumentViewModel?.InteractiveCanvas.GraphicsModel is { } graphicsModel
                ? new System.Drawing.Size(graphicsModel.ViewControl.Width, graphicsModel.ViewControl.Height)
                : new System.Drawing.Size(DefaultFrameSize, DefaultFrameSize);

            // Update Frame Rate
            localFrameRateInformation.FrameRate = CalculateFrameRate(size);

            // Execute On UI
            Execute.OnUIThread(() =>
            {
                UpdateActiveListOfDeviceModels();
            });
        }
    }

    private void CloseParameterlessConstructorWindow(Task parentTask)
    {
        // The task argument is ignored; the signature only fits a task continuation.
        CloseDoneEvent();
    }

    /// <summary>
    /// True if the loaded file is an .ACT3D file.
    /// </summary>
    /// <returns>Result.</returns>
    private bool CanOpenFilesFromFileView()
    {
        // FilePath is checked for null first. The extension is compared ignoring case, so "part.act3d"
        // also matches.
        return FilePath != null && ZlpPathHelper.GetExtension(FilePath).EndsWith(".ACT3D", StringComparison.OrdinalIgnoreCase);
    }

    private bool CanNotifyOfChanges() => _canNotifyOfChanges;

    /// <summary>
    /// Initializes the graphics manager.
    /// </summary>
    /// <returns>
    /// Result.
    /// </returns>
    private bool InitializeGraphicsManagerTaskCommand()
    {
        return InitializeGraphicsManagerTask();
    }

    /// <summary>
    /// Saves the default settings for new loaded files.
    /// </summary>
    private void SaveDefaultSettingsCommand()
    {
        // Save the layout first
        ActiveDocumentViewModel?.SaveDefaultLayoutSettings();
    }

    /// <summary>
    /// Start command.
    /// </summary>
    /// <param name="doneEvent">
    /// Manual reset event.
    /// </param>
    /// <returns>
    /// Task.
    /// </returns>
    private async Task StartCommand(ManualResetEvent doneEvent)
    {
        // Start-up runs on the thread pool so the caller's thread is not blocked. If it throws,
        // the done event below is never set.
        await Task.Run(OnLoaded);

        doneEvent.Set();
    }

    #endregion Public Methods

    #region Event Handlers

    /// <summary>
    /// Runs the application start-up.
    /// </summary>
    private void OnLoaded()
    {
        InitializeApplication();
    }

    /// <summary>
    /// Updates the log list.
    /// </summary>
    /// <param name="eventHandlerModel">
    /// The event handler model.
    /// </param>
    /// <returns>
    /// Task.
    /// </returns>
    private Task UpdateLogListCommand(EventHandlerModel eventHandlerModel)
    {
        return UpdateLogList(eventHandlerModel);
    }

    /// <summary>
    /// Refreshes the state.
    /// </summary>
    private void NewFrameRateEventHandler()
    {
        RefreshState();
    }

    /// <summary>
    /// Refreshes the state.
    /// </summary>
    private void RefreshStateHandler()
    {
        RefreshState();
    }

    /// <summary>
    /// Is undo and redo disabled for the active document?
    /// </summary>
    /// <returns>Result.</returns>
    private bool IsUndoRedoDisabledCommand()
    {
        return ActiveDocumentViewModel?.IsUndoRedoDisabled ?? false;
    }

    /// <summary>
    /// Sends the shattered state to the master application.
    /// </summary>
    /// <param name="client">The client.</param>
    /// <returns>Task.</returns>
    private Task UpdateIsShatteredOnMaster(ISlaveToMasterCommunication client)
    {
        return client.UpdateIsShattered(IsShattered);
    }

    #endregion Event Handlers

    #region Utilities

    /// <summary>
    /// Reinitializes the application settings and updates the language.
    /// </summary>
    private void RefreshSettingsCommand()
    {
        // If Reload throws, the language update and its message are skipped.
        try
        {
            Settings.Default.Reload();
            ApplicationProperties.UpdateLanguage();

            _eventAggregator.PublishOnUIThread(new UpdateLanguageMessage());
        }
        catch (ConfigurationErrorsException exception)
        {
            // Configuration and reflection errors are only logged, so the previous settings stay
            // in effect.
            TelemetryManager.TrackException(exception);
        }
        catch (TargetInvocationException exception)
        {
            TelemetryManager.TrackException(exception);
        }
        catch (Exception exception)
        {
            TelemetryManager.TrackException(exception);
            // Any other error is logged and then rethrown to the caller.
            throw;
        }
    }

    private void ChangeThemeCommand()
    {
        // Settings are reloaded first so the theme is read from the stored values.
        Settings.Default.Reload();

        ApplicationProperties.UpdateTheme();

        // Notify all listeners to update their colors
        _eventAggregator.PublishOnUIThreadAsync(new UpdateThemeMessage());
    }

    private void ChangeScreenModeCommand()
    {
        // Screen mode applies only to CAD file items. Every child must be a DocumentViewModel, or
        // Cast throws.
        if (ActiveItem is not CADFileViewModel cadFileViewModel)
        {
            return;
        }

        foreach (var doc in cadFileViewModel.Items.Cast<DocumentViewModel>())
        {
            doc.ScreenMode = ApplicationProperties.CurrentScreenMode;
        }
    }

    private void SetKeyboardFocusToViewerCommand()
    {
        ActiveDocumentViewModel?.SetKeyboardFocusToViewer();
    }

    private void CancelCommand()
    {
        BusyIndicatorViewModel.Cancel();
    }

    private void ClearScriptsCommand()
    {
        ActiveDocumentViewModel?.ToolBarPanelViewModel.ScriptViewModel.ClearScripts();
    }

    #endregion

    #region IMasterToSlaveCommunication methods

    /// <summary>
    /// Handles changes of the undo and redo state.
    /// </summary>
    public void Handle(NotifyOfUndoRedoChangedMessage message)
    {
        NotifyOfChanges();
    }

    /// <summary>
    /// Handles changed settings.
    /// </summary>
    public void Handle(RefreshSettingsMessage message)
    {
        // Update the file selector, when the options are changed. Should be only triggered by importer options.
        if (message.Sender is ImporterOptionsViewModel)
        {
            // Only the settings type name is sent to the host.
            var settingsName = message.Settings.GetType().Name;
            // The client is copied once, so the null check and the call below use the same
            // instance.
            var client = SlaveToMasterCustomServiceClient;

            if (client == null)
            {
                return;
            }

            // The call is not awaited; the handler returns before the host has processed it.
            _ = PipeChannelUtilities.ExecuteSafe(client, custom => custom.RequestRefreshSettings(settingsName));
        }
    }

    public void Handle(SectionAdd2DDocumentMessage message)
    {
        // The 3D model is captured before the checks, so the checks and the document creation use
        // the same instance.
        var graphics3DModel = ActiveGraphics3DModel;
        
        if (base.ActiveItem is not CADFileViewModel cadFileViewModel || graphics3DModel == null)
        {
            return;
        }

        var visualization2DOptions = VisualizationUtilities.Visualization2DOptions;
        
        // Create model
        var graphics2DModel = Graphics2DModel.FromSectionCutGeometry(Application.Current.TryFindResource("Section").ToString(), graphics3DModel.FilePath, graphics3DModel, visualization2DOptions);

        // Create document
        cadFileViewModel.AddDocuments(SlaveToMasterCustomServiceClient, _windowManager, _eventAggregator, graphics3DModel.FilePath, true, new Dictionary<string, GraphicsModel>
        {
            {cadFileViewModel.GetAvailableNewDocumentName(((DocumentViewModel) cadFileViewModel.ActiveItem).DocumentName), graphics2DModel}
        }, visualization2DOptions, null, true);

        // The new section document is activated after it has been added.
        cadFileViewModel.ActivateLastItem();

        // The host is told about the new document through the shattered state.
        NotifyOfChanges();
    }

    /// <summary>
    /// Forwards a removed script to the master application.
    /// </summary>
    public void Handle(ScriptRemovedMessage message)
    {
        // The call is not awaited; the script change may reach the host after this handler
        // returns.
        _ = PipeChannelUtilities.ExecuteSafe(SlaveToMasterCustomServiceClient, custom => custom.RemoveScript(message.ScriptPath));
    }

    /// <summary>
    /// Forwards an added script to the master application.
    /// </summary>
    public void Handle(ScriptAddedMessage message)
    {
        // The call is not awaited; the script change may reach the host after this handler
        // returns.
        _ = PipeChannelUtilities.ExecuteSafe(SlaveToMasterCustomServiceClient, custom => custom.AddScript(message.ScriptPath));
    }

    /// <summary>
    /// Resorts the options of all import models when the language changes.
    /// </summary>
    public void Handle(UpdateLanguageMessage message)
    {
        // Option order depends on the language, so each import model is re-sorted after a language
        // change.
        foreach (var importModel in ImportUtilities.GetImportModels())
        {
            importModel.ResortOptions();
        }
    }

    public void NotifyOfChanges()
    {
        // Without a host connection there is nobody to notify.
        if (SlaveToMasterCustomServiceClient == null)
        {
            return;
        }

        // The call is not awaited, so callers continue before the host has the new shattered
        // state.
        _ = PipeChannelUtilities.ExecuteSafe(SlaveToMasterCustomServiceClient, s => s.UpdateIsShattered(IsShattered));
    }

    #endregion
}
