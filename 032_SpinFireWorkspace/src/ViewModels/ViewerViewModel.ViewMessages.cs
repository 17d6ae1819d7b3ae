/*
 * Viewer-side handlers for print, export, import and snapshot requests, reached through the event
 * aggregator and also called by a slave process over WCF. The service behavior keeps a single
 * instance and lets only one call run at a time. The constructor stores the injected services and
 * builds a SlaveProcess from settings. StartSlaveClient uses the same settings to launch the slave
 * over a named pipe. An import request is first offered to ExportFile as an "openFile" action;
 * only when that returns false is the file opened locally on the UI thread. Closing is handed to
 * the parent document host, and the remaining members reset the model, publish open-file messages
 * or switch which output panel is shown.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Caliburn.Micro;
using SpinFire.Common.Infrastructure;
using SpinFire.Common.Interfaces;
using SpinFire.Common.Utilities;
using SpinFire.Controls.BusyIndicator;
using SpinFire.Common;
using SpinFire.Common.Models;
using SpinFire.Common.Messages;
using SpinFire.Common.Messages.Export;
using SpinFire.Common.Messages.Scripting;
using SpinFire.Common.Utils;
using SpinFire.Core.Utils;
using SpinFire.IO;
using SpinFire.License;
using SpinFire.Scripting;
using SpinFire.Workspace.Infrastructure;
using SpinFire.Workspace.Utilities;
using Execute = Caliburn.Micro.Execute;
using SpinFire.Common.Properties;
using SpinFire.Core.Interfaces;

namespace SpinFire.Workspace.ViewModels
{
    //This allows the slave to call the methods on the EventAggregator in the viewer process
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Single, InstanceContextMode = InstanceContextMode.Single)]
    public partial class ViewerViewModel : Screen, ISlaveToMasterCommunication, IHandle<ExportCADMessage>, IHandle<ExportImageMessage>, IHandle<ExportHardcopyMessage>, IHandle<ExportPartsListMessage>, IHandle<Export3DPDFMessage>, IHandle<ExportAutoCADMessage>, IHandle<ExportHSFMessage>, IHandle<ExportPRCMessage>, IHandle<SaveFileMessage>, IHandle<PrintMessage>, IHandle<ImportFilesMessage>, IHandle<SnapshotMessage>, IDisposable, IGetBusyIndicatorViewModel, IHandle<StopPythonNETScriptMessage>
    {
        #region Injected Properties
        private readonly IPartModel partModel;
        private readonly IEventAggregator eventAggregator;
        private readonly WindowManager windowManager;
        #endregion // Injected Properties

        /// <summary>
        /// The event aggregator, part model and window manager are each checked for null before any
        /// field is set. viewerCommunication is stored as given.
        /// </summary>
        public ViewerViewModel(IEventAggregator eventAggregator, IPartModel partModel, WindowManager windowManager, IViewerCommunication viewerCommunication)
        {
            #region Argument Validation
            if (eventAggregator == null)
                throw new ArgumentNullException(nameof(eventAggregator));
            if (partModel == null)
                throw new ArgumentNullException(nameof(partModel));
            if (windowManager == null)
                throw new ArgumentNullException(nameof(windowManager));
            #endregion // Argument Validation

            this.eventAggregator = eventAggregator;
            this.partModel = partModel;
            this.windowManager = windowManager;

            this.viewerCommunication = viewerCommunication;

            var activationProcessorService = ServiceLocator.Provider(NamedPipeChannelUriMapper.GetServicePipeAddressForMaster());
            // The viewer executable and its arguments come from the ViewerProcessOverride and
            // ViewerArgsOverride settings.
            slaveProcess = new SlaveProcess(SpinFireSettings.Default.ViewerProcessOverride, SpinFireSettings.Default.ViewerArgsOverride);
        }

        /// <summary>
        /// Runs StartSlaveClient on the thread pool, so the pipe setup and the wait for the slave
        /// do not block the caller.
        /// </summary>
        public static Task<IVisibilityMessage> StartSlaveClientAsync()
        {
            return Task.Run(StartSlaveClient);
        }

        public static IVisibilityMessage StartSlaveClient()
        {
            try
            {
                IMasterToSlaveCommunication activationProcessorService = ServiceLocator.Provider(NamedPipeChannelUriMapper.GetServicePipeAddressForMaster());
                SlaveProcess slaveProcess = new SlaveProcess(SpinFireSettings.Default.ViewerProcessOverride, SpinFireSettings.Default.ViewerArgsOverride);

                //Start Slave Process
                var pipeStream = StartClientPipeStream();
                // Hands the slave the client pipe stream, the viewer executable path and its file
                // arguments, then unwraps the result of the call with GetResultSafe.
                return activationProcessorService.StartClient(pipeStream, slaveProcess.GetSpinFireDWGViewerExeFilePath(), slaveProcess.GetFileArgs()).GetResultSafe();
            }
            catch (TimeoutException)
            {
                // Only a timeout is turned into a null result. Any other exception propagates to
                // the caller, or into the Task when started through StartSlaveClientAsync.
                return null;
            }
        }

        public override void TryClose(bool? dialogResult = null)
        {
            // Closing goes through the owning document host so it can remove this screen; without
            // such a parent the close is refused.
            var docViewModels = Parent as IHaveDocumentViewModels;

            if (docViewModels == null)
                return;

            // The host's close task is discarded rather than awaited, so TryClose returns before
            // the document is actually removed.
            _ = docViewModels.TryCloseDocumentAsync(this, true);
        }

        #region View Message Handlers

        public async void Handle(ImportFilesMessage message)
        { 
            #region Argument Validation
            ArgValidator.ValidateNotNull(message, nameof(message));
            // Only the first path is used below, so an empty array fails at index 0 even though it
            // passes this check.
            if (message.FilePaths == null)
                throw new ArgumentNullException(string.Format("message.FilePaths"));
            #endregion // Argument Validation

            // Sends a single "filePath" argument with the first path. A true result means the
            // request was taken elsewhere, and nothing is opened locally.
            if (ExportFile("openFile", new List<KeyValuePair<string, string>>(new[] { new KeyValuePair<string, string>("filePath", message.FilePaths[0]) })))
                return;

            // The UI-thread open is started but not awaited. The performance mode, init options
            // and Force flag are passed through from the message.
            Execute.OnUIThreadAsync(() => OpenFileAsync(message.FilePaths[0], message.PerformanceMode, message.InitOptions, force: message.Force));
        }

        public async void Handle(SnapshotMessage message)
        { 
            // Any failure, including resolving the preview view model or loading the image, is
            // shown to the user with the file path and full exception text.
            try
            {
                SnapshotPreviewViewModel viewModel = ServiceLocator.Provider<SnapshotPreviewViewModel>();
                viewModel.PreviewImageData = new ImageData(message.FilePath);
                windowManager.ShowDialog(viewModel);
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Exception while trying to show Snapshot Preview:\n" + ex.ToString());
                MessageBox.Show(string.Format(Resources.Message_Error_openNotes, message.FilePath + "\n\n" + ex));
            }
        }

        #endregion // View Message Handlers

        public void CloseModelCallBack()
        {
            // If no graphics view can be resolved, only the part model is reset.
            IGraphicsView previewGraphicsView = ServiceLocator.Provider<IGraphicsView>();
            if (previewGraphicsView != null)
                previewGraphicsView.FreeMemory();

            partModel.Reset();
        }

        private async Task<OpenFileResult> OpenFileInModelAsync(string filePath)
        {
            return await partModel.OpenFile(filePath);
        }

        private async Task PublishOpenFileMessagesAsync(string[] filePaths, OpenFileMessage.PerformanceMode? performanceMode, List<OptionModelData> initOptions)
        {
            // Each publish is awaited before the next, so OpenFileMessages go out one per path in
            // array order. They share the same performance mode and init options.
            foreach (string filePath in filePaths)
            {
                await eventAggregator.PublishOnUIThreadAsync(new OpenFileMessage(filePath, false, null, null, null, null, null, false, performanceMode, initOptions));
            }
        }

        private async Task UpdatePanelVisibilityAsync(UpdatePanelVisibilityMessage.PanelType panelType)
        { 
            #region Print/Capture/Export Visibility
            // Exactly one of the three panels ends up visible. A panel type not listed in the
            // switch leaves all visibilities unchanged.
            await Execute.OnUIThreadAsync(() =>
            {
                switch (panelType)
                {
                    case UpdatePanelVisibilityMessage.PanelType.Print:
                        SetPrintPanelVisibility(Visibility.Visible);
                        SetCapturePanelVisibility(Visibility.Collapsed);
                        SetExportPanelVisibility(Visibility.Collapsed);
                        break;
                    case UpdatePanelVisibilityMessage.PanelType.Capture:
                        SetPrintPanelVisibility(Visibility.Collapsed);
                        SetCapturePanelVisibility(Visibility.Visible);
                        SetExportPanelVisibility(Visibility.Collapsed);
                        break;
                    case UpdatePanelVisibilityMessage.PanelType.Export:
                        SetPrintPanelVisibility(Visibility.Collapsed);
                        SetCapturePanelVisibility(Visibility.Collapsed);
                        SetExportPanelVisibility(Visibility.Visible);
                        break;
                }
            });
            #endregion
        }

        /// <summary>
        /// The answer comes directly from the part model; nothing is cached here.
        /// </summary>
        public bool GetIs3DPDFFile()
        {
            return partModel.Get3DPDFFile();
        }

        /// <summary>
        /// As an async void handler, an exception from StopPythonNETScript is not returned to the
        /// publisher of the message.
        /// </summary>
        public async void Handle(StopPythonNETScriptMessage message)
        {
            await this.StopPythonNETScript();
        }
    }
}
