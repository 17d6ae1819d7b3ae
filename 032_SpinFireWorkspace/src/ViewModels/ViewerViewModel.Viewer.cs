using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Caliburn.Micro;
using SpinFire.Common.Interfaces;
using SpinFire.Common.Messages;
using SpinFire.Common.Messages.Export;
using SpinFire.Common.Messages.Scripting;
using SpinFire.Common.Models;
using SpinFire.Common.Services;
using SpinFire.Common.Transactions;
using SpinFire.Common.Utilities;
using SpinFire.IO.Centro.Results;
using SpinFire.Scripting.Messages;
using static SpinFire.Common.Messages.OpenFileMessage;
using static SpinFire.Common.Messages.UpdatePanelVisibilityMessage;

namespace SpinFire.Workspace.ViewModels
{
    /// <summary>
    /// One document tab of the workspace. The document is shown by its own viewer process
    /// (SpinFire.Viewer.exe, started with "Pipe=... Scene=id [ShareLink=link]"): the viewer hosts
    /// IMasterToSlaveCommunication on the scene id, and this view model hosts
    /// ISlaveToMasterCommunication on the same id for the viewer's reports.
    /// </summary>
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple, InstanceContextMode = InstanceContextMode.Single)]
    public partial class ViewerViewModel : Screen, ISlaveToMasterCommunication, IDisposable,
        IHandle<ExportCADMessage>, IHandle<ExportImageMessage>, IHandle<ExportHardcopyMessage>, IHandle<ExportPartsListMessage>,
        IHandle<Export3DPDFMessage>,
        IHandle<ExportAutoCADMessage>, IHandle<ExportHSFMessage>, IHandle<ExportPRCMessage>, IHandle<SaveFileMessage>,
        IHandle<PrintMessage>, IHandle<ImportFilesMessage>, IHandle<SnapshotMessage>, IHandle<StopPythonNETScriptMessage>
    {
        /// <summary>
        /// The viewer program, next to the main program.
        /// </summary>
        public const string ViewerFileName = "SpinFire.Viewer.exe";

        /// <summary>
        /// Ids of the viewer processes that are still saving while the program closes.
        /// </summary>
        public static readonly ConcurrentDictionary<int, string> SavingViewerProcessesOnClosing = new ConcurrentDictionary<int, string>();

        private readonly IEventAggregator _events;
        private readonly string _shareLink;
        private readonly OpenFileMessage _openFileMessage;
        private ServiceHost _serviceHost;
        private Process _process;
        private IMasterToSlaveCommunication _currentChannel;
        private PerformanceMode _preset = PerformanceMode.Balanced;
        private bool _disposed;

        /// <summary>
        /// The open's options (preset, option data, assembly tree only, Centro keys) go to the
        /// viewer's LoadFile.
        /// </summary>
        public ViewerViewModel(IEventAggregator events, OpenFileMessage openFileMessage)
        {
            _events = events;
            _openFileMessage = openFileMessage;
            _shareLink = openFileMessage.FileShareLink;
            _preset = openFileMessage.PresetMode ?? _preset;
            SceneId = Guid.NewGuid().ToString("N");
            UpdateResource(openFileMessage.FilePath, openFileMessage.PartKey, openFileMessage.ResourceVersionKey, openFileMessage.VersionNumber, openFileMessage.ProjectName);
        }

        #region Properties

        public string SceneId { get; }

        public string FilePath { get; private set; }

        public string FileName => Path.GetFileName(FilePath);

        public string FileFolder => Path.GetDirectoryName(FilePath);

        public int ProcessId => _process?.Id ?? 0;

        /// <summary>
        /// Set when the viewer reports the document opened.
        /// </summary>
        public bool IsLoaded { get; private set; }

        public bool IsImportEnabled { get; private set; } = true;

        /// <summary>
        /// Whether the unsaved-files prompt saves this document.
        /// </summary>
        public bool IsCheckedForSave { get; set; } = true;

        public bool IsReadOnlyModeEnabled { get; private set; }

        public string PartKey { get; private set; }

        public string ResourceVersionKey { get; private set; }

        public string ResourceVersionNumber { get; private set; }

        public string ResourceProjectName { get; private set; }

        public List<TransactionType> UndoList { get; private set; }

        public List<TransactionType> RedoList { get; private set; }

        public bool CanUndo => UndoList?.Count > 0;

        public bool CanRedo => RedoList?.Count > 0;

        public IntPtr MainWindowHandle { get; private set; }

        #endregion

        #region Viewer process

        /// <summary>
        /// The viewer's start arguments as SpinFire.Viewer reads them.
        /// </summary>
        public string GetViewerArguments()
        {
            string arguments = "Pipe=" + Communication.SlaveToMasterHostAddress + " Scene=" + SceneId;
            return string.IsNullOrEmpty(_shareLink) ? arguments : arguments + " \"ShareLink=" + _shareLink + "\"";
        }

        /// <summary>
        /// Opens this view model's pipe for the viewer and starts the viewer process. The channel
        /// to the viewer's pipe is made, and the document loaded, once the viewer asks for it.
        /// </summary>
        public void StartViewer()
        {
            _serviceHost = Communication.CreateSlaveToMasterServiceHost(this, SceneId);
            _serviceHost.Open();

            string viewerPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ViewerFileName);
            _process = Process.Start(new ProcessStartInfo(viewerPath, GetViewerArguments()) { UseShellExecute = false });
            _process.EnableRaisingEvents = true;
            _process.Exited += (sender, e) => _events.PublishOnUIThread(new ProcessExitedMessage());
        }

        protected override void OnActivate()
        {
            base.OnActivate();
            _events.Subscribe(this);
            if (_process == null)
            {
                StartViewer();
            }
        }

        protected override void OnDeactivate(bool close)
        {
            _events.Unsubscribe(this);
            if (close)
            {
                Dispose();
            }

            base.OnDeactivate(close);
        }

        public Task<bool> HasUnsavedChanges() => PipeChannelUtilities.ExecuteSafe(_currentChannel, channel => channel.HasUnsavedChanges());

        public Task<string> SaveFileForEmail() => PipeChannelUtilities.ExecuteSafe(_currentChannel, channel => channel.SaveFileForEmail());

        public Task<bool> SaveFileAsync(SaveFileMessage.SaveType saveType, string savePath = null, bool closeTab = false, bool setSavedStatus = true, bool awaitTask = false)
            => PipeChannelUtilities.ExecuteSafe(_currentChannel, channel => channel.SaveFile(saveType, savePath, closeTab, setSavedStatus, awaitTask));

        /// <summary>
        /// Closes this tab; closing it ends the viewer process (Dispose).
        /// </summary>
        public void Close()
        {
            Execute.OnUIThread(() => TryClose());
        }

        public async Task Undo(int count)
        {
            await PipeChannelUtilities.ExecuteSafe(_currentChannel, channel => channel.Undo(count));
            await UpdateUndoRedoLists();
        }

        public async Task Redo(int count)
        {
            await PipeChannelUtilities.ExecuteSafe(_currentChannel, channel => channel.Redo(count));
            await UpdateUndoRedoLists();
        }

        public Task UpdatePanelsVisibility(Dictionary<PanelType, bool> panelsVisibilityByType)
            => PipeChannelUtilities.ExecuteSafe(_currentChannel, channel => channel.UpdatePanelsVisibilityAsync(panelsVisibilityByType));

        public Task AddScriptInViewer(string scriptPath) => PipeChannelUtilities.ExecuteSafe(_currentChannel, channel => channel.AddScript(scriptPath));

        public Task RemoveScriptInViewer(string scriptPath) => PipeChannelUtilities.ExecuteSafe(_currentChannel, channel => channel.RemoveScript(scriptPath));

        public void ClearScripts() => PipeChannelUtilities.ExecuteSafeAsync(_currentChannel, channel => channel.ClearScripts());

        public Task SetMainApplicationActivated(bool isActivated) => PipeChannelUtilities.ExecuteSafe(_currentChannel, channel => channel.SetMainApplicationActivated(isActivated));

        public Task SetKeyboardFocusToViewer() => PipeChannelUtilities.ExecuteSafe(_currentChannel, channel => channel.SetKeyboardFocusToViewer());

        public Task OnBusyStatusChanged(bool isBusy) => PipeChannelUtilities.ExecuteSafe(_currentChannel, channel => channel.OnBusyStatusChanged(isBusy));

        public Task ViewIsVisibleChanged(bool visible) => PipeChannelUtilities.ExecuteSafe(_currentChannel, channel => channel.ViewIsVisibleChanged(visible));

        public Task AddDocuments(string[] filePaths, AddDocumentsMessage.AddDocumentType addDocumentType) => PipeChannelUtilities.ExecuteSafe(_currentChannel, channel => channel.AddDocuments(filePaths, addDocumentType));

        public Task RefreshSettings(string settingsSectionName) => PipeChannelUtilities.ExecuteSafe(_currentChannel, channel => channel.RefreshSettings(settingsSectionName));

        public Task UpdateTheme() => PipeChannelUtilities.ExecuteSafe(_currentChannel, channel => channel.UpdateTheme());

        public Task UpdateLanguage() => PipeChannelUtilities.ExecuteSafe(_currentChannel, channel => channel.UpdateLanguage());

        public Task UpdateScreenMode(ApplicationProperties.ScreenMode mode) => PipeChannelUtilities.ExecuteSafe(_currentChannel, channel => channel.UpdateScreenMode(mode));

        /// <summary>
        /// Tells the viewer process to end, then closes both pipes. This runs off the calling
        /// thread: a close that the viewer's own report asks for (failed open, saved and closed)
        /// comes while the viewer waits for that report's answer, inside one of this host's calls.
        /// </summary>
        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }

            _disposed = true;
            // A tab closed while its file loads ends a waiting open as cancelled.
            _openFileCompletion.TrySetResult(OpenFileStatus.Cancelled);
            var channel = _currentChannel;
            var serviceHost = _serviceHost;
            var process = _process;
            _currentChannel = null;
            Task.Run(() =>
            {
                // A viewer that has not reported in yet has no channel to be told to close on.
                if (channel == null && process?.HasExited == false)
                {
                    process.Kill();
                }

                PipeChannelUtilities.ExecuteSafe(channel, viewer => viewer.Close());
                ServiceClientWrapper<IMasterToSlaveCommunication>.DisposePipeChannel(channel);
                if (serviceHost != null && serviceHost.State == CommunicationState.Opened)
                {
                    serviceHost.Close();
                }
            });
        }

        #endregion

        #region Messages forwarded to the viewer

        public void Handle(ExportCADMessage message) => PipeChannelUtilities.ExecuteSafeAsync(_currentChannel, channel => channel.ExportFile(message.ExchangeExportModelName, message.SaveFilePath));

        public void Handle(ExportImageMessage message) => PipeChannelUtilities.ExecuteSafeAsync(_currentChannel, channel => channel.ExportImage());

        public void Handle(ExportHardcopyMessage message) => PipeChannelUtilities.ExecuteSafeAsync(_currentChannel, channel => channel.ExportHardcopy());

        public void Handle(ExportPartsListMessage message) => PipeChannelUtilities.ExecuteSafeAsync(_currentChannel, channel => channel.ExportPartsList());

        public void Handle(Export3DPDFMessage message) => PipeChannelUtilities.ExecuteSafeAsync(_currentChannel, channel => channel.Export3DPDF(message.SaveFilePath));

        public void Handle(ExportAutoCADMessage message) => PipeChannelUtilities.ExecuteSafeAsync(_currentChannel, channel => channel.ExportAutoCAD(message.SaveFilePath));

        public void Handle(ExportHSFMessage message) => PipeChannelUtilities.ExecuteSafeAsync(_currentChannel, channel => channel.ExportHSF(message.SaveFilePath));

        public void Handle(ExportPRCMessage message) => PipeChannelUtilities.ExecuteSafeAsync(_currentChannel, channel => channel.ExportPRC(message.SaveFilePath));

        public void Handle(SaveFileMessage message) => PipeChannelUtilities.ExecuteSafeAsync(_currentChannel, channel => channel.SaveFile(message.Type, message.SavePath, message.Close));

        public void Handle(PrintMessage message) => PipeChannelUtilities.ExecuteSafeAsync(_currentChannel, channel => channel.Print(message.Type));

        public void Handle(ImportFilesMessage message) => PipeChannelUtilities.ExecuteSafe(_currentChannel, channel => channel.ImportFiles(message.FilePaths));

        public void Handle(SnapshotMessage message) => PipeChannelUtilities.ExecuteSafeAsync(_currentChannel, channel => channel.Snapshot(message.Type));

        public void Handle(StopPythonNETScriptMessage message) => PipeChannelUtilities.ExecuteSafeAsync(_currentChannel, channel => channel.StopPythonNETScript());

        #endregion

        #region ISlaveToMasterCommunication

        public Task UpdateThumbnail(string filePath, byte[] imageData, string centroResourceVersionKey)
            => _events.PublishOnUIThreadAsync(new ThumbnailUpdatedMessage(filePath, imageData, centroResourceVersionKey, ResourceVersionNumber, ResourceProjectName));

        /// <summary>
        /// The file opens in a tab of this workspace; the result waits for its viewer's report.
        /// </summary>
        public async Task<OpenFileResult> OpenFile(string filePath)
        {
            var viewer = await ((WorkspaceViewModel)Parent).HandleAsync(new OpenFileMessage(filePath), true);
            return new OpenFileResult(await viewer.OpenFileResultAsync, viewer.SceneId);
        }

        public async Task OpenFilesOnDrop(string[] files, PerformanceMode? preset, List<OptionModelData> optionsData)
        {
            foreach (string file in files)
            {
                await _events.PublishOnUIThreadAsync(new OpenFileMessage(file, presetMode: preset, optionsData: optionsData));
            }
        }

        public Task OpenedFile(string filePath, string centroPartKey, string centroResourceVersionKey, string centroVersionNumber, string centroResourceProjectName, TimeSpan loadingTime = default, bool isReadOnlyMode = false)
        {
            IsLoaded = true;
            _openFileCompletion.TrySetResult(OpenFileStatus.Opened);
            IsReadOnlyModeEnabled = isReadOnlyMode;
            UpdateResource(filePath, centroPartKey, centroResourceVersionKey, centroVersionNumber, centroResourceProjectName);
            return _events.PublishOnUIThreadAsync(new OpenedFileMessage(filePath, centroPartKey, centroResourceVersionKey, centroVersionNumber, centroResourceProjectName, loadingTime));
        }

        public void OpenFileCancelled(string filePath)
        {
            _openFileCompletion.TrySetResult(OpenFileStatus.Cancelled);
            Close();
        }

        public void OpenFileFailed(string filePath)
        {
            _openFileCompletion.TrySetResult(OpenFileStatus.Failed);
            Close();
        }

        public void SavedFile(string filePath, byte[] imageData, string centroPartKey, string centroResourceVersionKey, string centroVersionNumber, string centroResourceProjectName, TimeSpan savingTime = default, bool updateTitle = true, bool closeTab = false, bool isReadOnlyMode = false)
        {
            SavingViewerProcessesOnClosing.TryRemove(ProcessId, out _);
            IsReadOnlyModeEnabled = isReadOnlyMode;
            if (updateTitle)
            {
                UpdateResource(filePath, centroPartKey, centroResourceVersionKey, centroVersionNumber, centroResourceProjectName);
            }

            _events.PublishOnUIThread(new SavedFileMessage(filePath, imageData, centroPartKey, centroResourceVersionKey, centroVersionNumber, centroResourceProjectName, savingTime));
            if (closeTab)
            {
                Close();
            }
        }

        public Task EnableWindow(bool enable) => _events.PublishOnUIThreadAsync(enable ? new ProcessingStartedMessage(null, true) : new ProcessingFinishedMessage());

        public Task ProcessingStarted(string headerMessage, bool isIndeterminate, bool canBeCanceled, bool isImportProcessing)
            => _events.PublishOnUIThreadAsync(new ProcessingStartedMessage(headerMessage, isIndeterminate, canBeCanceled ? () => PipeChannelUtilities.ExecuteSafeAsync(_currentChannel, channel => channel.CancelProcessing()) : null));

        public Task ProcessingFinished(bool isToFinishInViewer = false, string information = null, bool showAsNotification = false, bool showNotificationOnce = false)
            => _events.PublishOnUIThreadAsync(new ProcessingFinishedMessage(information, default, showAsNotification, showNotificationOnce));

        public Task ProcessingValue(double processingValue) => _events.PublishOnUIThreadAsync(new ProcessingValueMessage(processingValue));

        public Task ProcessingMessage(string message) => _events.PublishOnUIThreadAsync(new ProcessingMessageMessage(message));

        public Task UpdateExportFeatures(bool is3DDocument) => _events.PublishOnUIThreadAsync(new ActivatedDocumentMessage(is3DDocument, true));

        public Task UpdateCancelButtonVisibility(Visibility visibility) => _events.PublishOnUIThreadAsync(new CancelButtonEnabledMessage(visibility == Visibility.Visible));

        public Task UpdateCancelButtonIsEnabled(bool isEnabled) => _events.PublishOnUIThreadAsync(new CancelButtonEnabledMessage(isEnabled));

        public Task UpdateIsIndeterminate(bool value) => _events.PublishOnUIThreadAsync(new ProcessingStartedMessage(null, value));

        public Task UpdateRequiresUserInput(bool value) => Task.CompletedTask;

        public Task UpdateIsShattered(bool value) => _events.PublishOnUIThreadAsync(new UpdateShatteredMessage());

        public Task ExecuteKeyboardShortcut(Key key, bool isRepeat) => _events.PublishOnUIThreadAsync(new KeyboardMessage(key, isRepeat));

        /// <summary>
        /// The viewer is up and listens on its pipe: the channel to it is made (calls before this
        /// find none and do nothing) and the document is loaded into it.
        /// </summary>
        public async Task<bool> CreateChannel(int processMainWindowHandle)
        {
            _currentChannel = new ServiceClientWrapper<IMasterToSlaveCommunication>(Communication.MasterToSlaveHostAddress, SceneId).GetPipeChannel();
            MainWindowHandle = new IntPtr(processMainWindowHandle);
            NotifyOfPropertyChange(nameof(MainWindowHandle));
            await PipeChannelUtilities.ExecuteSafe(_currentChannel, channel => channel.SubscribeOnParentProcessExited(Process.GetCurrentProcess().Id));
            var open = _openFileMessage;
            return await PipeChannelUtilities.ExecuteSafe(_currentChannel, channel => channel.LoadFile(FilePath, open.LoadOnlyAssemblyTree, DateTime.Now, 0, ResourceVersionKey, PartKey, ResourceVersionNumber, ResourceProjectName, open.IsLoadedLocally, preset: open.PresetMode, optionsData: open.OptionsData));
        }

        public async Task CheckForChanges()
        {
            if (await HasUnsavedChanges())
            {
                await SaveFileAsync(SaveFileMessage.SaveType.SaveClose);
            }
        }

        public Task UpdateIdleDetection(bool enable) => _events.PublishOnUIThreadAsync(new IdleDetectionMessage(enable));

        public IntPtr GetMainWindowHandle() => Process.GetCurrentProcess().MainWindowHandle;

        public async Task UpdateUndoRedoLists()
        {
            UndoList = await PipeChannelUtilities.ExecuteSafe(_currentChannel, channel => channel.GetUndoList());
            RedoList = await PipeChannelUtilities.ExecuteSafe(_currentChannel, channel => channel.GetRedoList());
            await _events.PublishOnUIThreadAsync(new NotifyOfUndoRedoChangedMessage());
        }

        public void OnClosing() => Execute.OnUIThread(() => TryClose());

        public Task ViewerActivated() => _events.PublishOnUIThreadAsync(new ViewerActivatedMessage());

        /// <summary>
        /// The viewer's only-graphics toggle switches the main program's screen mode, which the main
        /// program hands back to its viewers (UpdateScreenMode).
        /// </summary>
        public Task ToggleOnlyGraphics(bool isVisible) => _events.PublishOnUIThreadAsync(new UI.Graphics.Messages.ToggleOnlyGraphicsToolBarMessage(isVisible));

        public Task ShowPanel(PanelType panelType) => _events.PublishOnUIThreadAsync(new SetPanelVisibilityMessage(panelType, true));

        public Task HidePanel(PanelType panelType) => _events.PublishOnUIThreadAsync(new SetPanelVisibilityMessage(panelType, false));

        public Task RequestPanelsVisibility() => _events.PublishOnUIThreadAsync(new UpdatePanelVisibilityMessage());

        /// <summary>
        /// A setting changed in this viewer is reloaded here and published, so the workspace
        /// refreshes every open viewer and the settings pages see the change.
        /// </summary>
        public Task RequestRefreshSettings(string settingsSectionName)
        {
            var settings = SettingsExtensions.GetApplicationSettingsByName(settingsSectionName);
            settings?.Reload();
            return _events.PublishOnUIThreadAsync(new RefreshSettingsMessage(this, settings));
        }

        public Task EnableDocumentImport(bool isEnabled)
        {
            IsImportEnabled = isEnabled;
            return _events.PublishOnUIThreadAsync(new ImportEnableMessage(isEnabled));
        }

        /// <summary>
        /// A document that has a cloud version key is an existing cloud file (true); any other is
        /// new to the cloud (false).
        /// </summary>
        public Task<OperationResult<bool>> CanSaveToCloud(string partKey, string resourceVersionKey, string centroFolder)
            => Task.FromResult(new OperationResult<bool>(!string.IsNullOrEmpty(resourceVersionKey)));

        public void SaveToCloud(string partKey, string resourceVersionKey, bool shareLink)
        {
            PartKey = partKey;
            ResourceVersionKey = resourceVersionKey;
            if (shareLink)
            {
                _events.PublishOnUIThread(new ShareLinkMessage(FilePath, resourceVersionKey));
            }
        }

        public Task UpdateCentroFileVersion(string partKey, string versionNumber, string versionKey, string filePath)
        {
            UpdateResource(filePath, partKey, versionKey, versionNumber, ResourceProjectName);
            return _events.PublishOnUIThreadAsync(new CentroVersionNumberUpdatedMessage(partKey, versionNumber, versionKey, filePath));
        }

        public void SetFilePath(string filePath)
        {
            FilePath = filePath;
            DisplayName = FileName;
        }

        public void DeleteTempFile(string filePath)
        {
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }
        }

        public Task RemoveScript(string scriptPath) => _events.PublishOnUIThreadAsync(new ScriptRemovedMessage(scriptPath));

        public Task AddScript(string scriptPath) => _events.PublishOnUIThreadAsync(new ScriptAddedMessage(scriptPath));

        public PerformanceMode GetPreset() => _preset;

        public Task SetPreset(PerformanceMode preset)
        {
            _preset = preset;
            return Task.CompletedTask;
        }

        #endregion

        private void UpdateResource(string filePath, string partKey, string resourceVersionKey, string versionNumber, string projectName)
        {
            if (!string.IsNullOrEmpty(filePath))
            {
                SetFilePath(filePath);
            }

            PartKey = partKey;
            ResourceVersionKey = resourceVersionKey;
            ResourceVersionNumber = versionNumber;
            ResourceProjectName = projectName;
        }
    }
}
