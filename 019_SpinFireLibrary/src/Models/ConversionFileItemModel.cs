using Caliburn.Micro;
using SpinFire.Common.EventArguments;
using SpinFire.Common.Interfaces;
using SpinFire.Common.Managers;
using SpinFire.Common.Models;
using SpinFire.Common.Utilities;
using SpinFire.Controls.Utilities;
using SpinFire.Graphics.Managers;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Import;
using SpinFire.Graphics.Models.Export;
using SpinFire.IO;
using SpinFire.IO.Utilities;
using SpinFire.Library.Messages;
using SpinFire.Library.ViewModels;
using System;
using System.Collections;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using SpinFire.UI.Graphics.Utilities;
using ZetaLongPaths;
using SpinFire.Common.Messages;

namespace SpinFire.Library.Models
{
    /// <summary>
    /// Containing the model and data for a file to be converted.
    /// </summary>
    public class ConversionFileItemModel
    {
        #region Internal Readonlys

        /// <summary>
        /// All UI notifications, including the overwrite prompt, go through this aggregator.
        /// </summary>
        private readonly IEventAggregator events;
        private readonly ImportModel importModel;
        private readonly ExportModel exportModel;
        private readonly string convertFolder;
        /// <summary>
        /// Set only when the input path is long. It is then a copy inside the convert folder, and
        /// the converter is given this copy.
        /// </summary>
        private readonly string shortInputPath;
        /// <summary>
        /// The converter writes its output here inside the convert folder, and it is later copied
        /// to OutputPath.
        /// </summary>
        private readonly string conversionPath;

        #endregion

        #region Internal Fields

        private string error;
        private long convertedSize;
        private Process process;

        #endregion
        
        #region Events And Handlers

        /// <summary>
        /// The event that gets fired when the service starts its operation.
        /// </summary>
        public event EventHandler<ServiceStartedEventArgs> ServiceStarted;

        #endregion

        #region Public Readonly Properties

        /// <summary>
        /// Gets the input path.
        /// </summary>
        /// <value>The input path.</value>
        public string InputPath { get; }

        /// <summary>
        /// Gets the output path.
        /// </summary>
        /// <value>The output path.</value>
        public string OutputPath { get; }

        /// <summary>
        /// Gets the conversion GUID.
        /// </summary>
        /// <value>The conversion GUID.</value>
        public Guid ConversionGuid { get; }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the process id.
        /// </summary>
        /// <value>The process id.</value>
        public int ProcessId { get; set; }

        /// <summary>
        /// Gets the size of the converted.
        /// </summary>
        /// <value>The size of the converted.</value>
        public long ConvertedSize
        {
            get => convertedSize;
        }

        /// <summary>
        /// Gets the error.
        /// </summary>
        /// <value>The error.</value>
        public string Error
        {
            get => error;
            private set
            {
                // Error holds either the resource text for the key or, when no such resource
                // exists, the raw value itself.
                error = Application.Current.TryFindResource(value) as string;

                if (string.IsNullOrEmpty(error))
                {
                    error = value;
                }
            }
        }

        /// <summary>
        /// Gets whether or not to overwrite the existing file
        /// </summary>
        public bool? OverwriteExistingFile { get; private set; }

        #endregion

        #region Event Methods

        /// <summary>
        /// Watches the conversion process so that an abnormal exit is reported.
        /// </summary>
        /// <param name="id">The process id</param>
        private void SetInformationOnProcess(int id)
        {
            try
            {
                // Process.GetProcessById throws rather than returning null when no process has
                // that id, so the catch below handles that case.
                process = Process.GetProcessById(id);

                if (process == null)
                {
                    return;
                }

                process.EnableRaisingEvents = true;
                process.Exited += ProcessOnExited;
            }
            catch (Exception exception)
            {
                TelemetryManager.TrackException(exception);
            }
        }

        private void RemoveInformationOnProcess()
        {
            if (process != null)
            {
                process.Exited -= ProcessOnExited;
            }
        }

        private void ProcessOnExited(object sender, EventArgs args)
        {
            // A clean exit is reported through the completion callback, so only a nonzero exit
            // code is published here as a failure.
            if (process != null && process.ExitCode != 0)
            {
                events.PublishOnUIThread(new ConversionFinishedMessage(ProcessId, ConversionGuid,
                    ConversionFileItemViewModel.ConversionStatus.Failed));
            }
        }

        /// <summary>
        /// Converts the file through the specified pipe channel.
        /// </summary>
        /// <param name="pipeChannel">The pipe channel.</param>
        /// <param name="processId">The converter process id.</param>
        public void Convert(IMasterToConverterCommunication pipeChannel, int processId)
        {
            // The licence is checked before any files are touched, so an unlicensed format leaves
            // the convert folder and input untouched.
            if (!ConversionModel.ConversionLicensed(exportModel))
            {
                NotifyOfErrorOccurred(this, new ConversionErrorEventArgs(Application.Current.TryFindResource("ConversionFormatNotLicensed").ToString()));
                return;
            }

            ProcessId = processId;

            // Watches this converter so that a crash without a callback still reports the item as
            // failed.
            SetInformationOnProcess(processId);

            // Build the argument options.
            var importOptions = importModel.Settings.GetApplicationSettingsBase();
            var exportOptions = exportModel.Settings.GetApplicationSettingsBase();

            // When a settings object is null, an empty table is sent instead of null.
            var serializedImportOpts = importOptions != null ? Utilities.ConversionUtilities.GetSerializedOptions(importOptions) : new Hashtable();
            var serializedExportOpts = exportOptions != null ? Utilities.ConversionUtilities.GetSerializedOptions(exportOptions) : new Hashtable();

            if (!ZlpIOHelper.DirectoryExists(convertFolder))
            {
                ZlpIOHelper.CreateDirectory(convertFolder);
            }

            // If we have a long path, we need to copy it to the Convert folder first.
            if (shortInputPath != null)
            {
                // Copies the input to a shorter path before the converter reads it; any earlier
                // copy is overwritten.
                ZlpIOHelper.CopyFile(InputPath, shortInputPath, true);
            }

            // Check if we are converting to .act3d
            if (exportModel.ExportModelType.Equals(ExportModelType.ACT3D))
            {
                // Fire and forget the conversion, and handle safe disposal of pipe channel
                async Task ConvertAsync(IMasterToConverterCommunication pipe)
                {
                    await pipe.ConvertToACT3D(shortInputPath ?? InputPath, conversionPath, serializedImportOpts, serializedExportOpts, VisualizationUtilities.Visualization2DOptions,
                        VisualizationUtilities.Visualization3DOptions, ConversionGuid.ToString());
                }

                PipeChannelUtilities.ExecuteSafeAsync(pipeChannel,ConvertAsync);
            }
            else
            {
                 // Fire and forget the conversion, and handle safe disposal of pipe channel
                async Task ConvertAsync(IMasterToConverterCommunication pipe)
                {
                    await pipe.Convert(shortInputPath ?? InputPath, conversionPath, serializedImportOpts, serializedExportOpts, VisualizationUtilities.Visualization2DOptions,
                                       VisualizationUtilities.Visualization3DOptions, ConversionGuid.ToString(), exportModel.ExportModelType);
                }

                PipeChannelUtilities.ExecuteSafeAsync(pipeChannel,ConvertAsync);
            }
        }

        /// <summary>
        /// Kills the conversion process.
        /// </summary>
        public void KillConversionProcess()
        {
            try
            {
                var process = Process.GetProcessById(ProcessId);
                // The intermediate folder is deleted only once the process has actually exited,
                // after which no files there are still in use.
                process.Exited += CleanUpIntermediate;

                process.Kill();
            }
            catch (Exception exception)
            {
                TelemetryManager.TrackException(exception);
            }
        }

        /// <summary>
        /// The event to notify that there has been an error within the remote conversiion.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="eventArgs">The <see cref="SpinFire.Common.EventArguments.ConversionErrorEventArgs"/> instance containing the event data.</param>
        public void NotifyOfErrorOccurred(object sender, ConversionErrorEventArgs eventArgs)
        {
            // Clean-up the intermediate folder.
            DirectoryUtilities.Delete(convertFolder);

            // Stops watching the process, so its exit does not publish a second Failed message.
            RemoveInformationOnProcess();

            // Show the result and remove any file left over.
            Error = eventArgs.Error;
            events.PublishOnUIThreadAsync(new ConversionFinishedMessage(ProcessId, ConversionGuid,
                ConversionFileItemViewModel.ConversionStatus.Failed));
        }

        /// <summary>
        /// The event to wire up to the conversion value changing.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="eventArgs">The <see cref="SpinFire.Common.EventArguments.ConversionProgressChangedEventArgs"/> instance containing the event data.</param>
        public void SetProgressValue(object sender, ConversionProgressChangedEventArgs eventArgs)
        {
            events.PublishOnUIThreadAsync(new ConversionMessage(ConversionGuid, eventArgs.Progress));
        }

        /// <summary>
        /// The event to notify that the service is started.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="eventArgs">The <see cref="SpinFire.Common.EventArguments.ServiceStartedEventArgs"/> instance containing the event data.</param>
        public void NotifyOfServiceStarted(object sender, ServiceStartedEventArgs eventArgs)
        {
            // Passes a fresh set of event arguments with this item as the sender; ConversionModel
            // casts the sender back to the item.
            ServiceStarted?.Invoke(this, new ServiceStartedEventArgs(eventArgs.ProcessId, eventArgs.EndPoint));
        }

        /// <summary>
        /// The event to notify that the conversion has completed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="eventArguments">The event data.</param>
        public void NotifyOfConversionCompleted(object sender, EventArgs eventArguments)
        {
            // Asynchronously handle the rest.
            Execute.OnUIThreadAsync(HandleCompletedConversion);
        }

        private void CleanUpIntermediate(object sender, EventArgs earg)
        {
            DirectoryUtilities.Delete(convertFolder);
        }

        /// <summary>
        /// The method to execute at the completion of the conversion.
        /// </summary>
        private void HandleCompletedConversion()
        {
            // From here on an exit of the converter is not reported as a failure.
            RemoveInformationOnProcess();

            // If we haven't showed the overwrite dialog then we need to show the dialog
            if (!OverwriteExistingFile.HasValue && ZlpIOHelper.FileExists(OutputPath) && events != null)
            {
                var fileExistsMessage = new ShowFileExistsDialogMessage(OutputPath);

                events.PublishOnUIThread(fileExistsMessage);

                OverwriteExistingFile = fileExistsMessage.Overwrite;
            }

            // Overwrite is true or null at this point
            if (OverwriteExistingFile == null || OverwriteExistingFile.Value)
            {
                // Move the output we just converted to the output folder.
                var destination = ZlpPathHelper.GetDirectoryPathNameFromFilePath(OutputPath);

                if (destination.CanWriteToFolder())
                {
                    try
                    {
                        // Move files keeping any extensions
                        string dir = destination;
                        string convertFileName = ZlpPathHelper.GetFileNameWithoutExtension(OutputPath);

                        // Copies every file that shares the output's base name, e.g. "part.stp"
                        // and "part.log", so files produced alongside the output are also placed.
                        foreach (var convertFile in new ZlpDirectoryInfo(convertFolder).GetFiles(convertFileName + ".*").ToList())
                        {
                            ZlpIOHelper.CopyFile(convertFile.FullName, ZlpPathHelper.Combine(dir, convertFile.Name), true);
                        }

                        // Reads the size from the copied file, so a failed or missing copy goes to
                        // the catch below.
                        convertedSize = ZlpIOHelper.GetFileLength(OutputPath);

                        events.PublishOnUIThread(new ConversionFinishedMessage(ProcessId, ConversionGuid,
                            ConversionFileItemViewModel.ConversionStatus.Completed));
                    }
                    catch (Exception ex)
                    {
                        Error = string.Format(Application.Current.TryFindResource("FailedConvertFile").ToString(),
                            OutputPath) + Environment.NewLine + ex.Message;

                        events.PublishOnUIThreadAsync(new ConversionFinishedMessage(ProcessId, ConversionGuid,
                            ConversionFileItemViewModel.ConversionStatus.Failed));
                    }
                }
                else
                {
                    Error = string.Format(Application.Current.TryFindResource("FailedConvertFile").ToString(), OutputPath) + Environment.NewLine + Application.Current.TryFindResource("AccessDenied");

                    events.PublishOnUIThreadAsync(new ConversionFinishedMessage(ProcessId, ConversionGuid,
                        ConversionFileItemViewModel.ConversionStatus.Failed));
                }
            }
            else // Else overwrite is false
            {
                // Abort it
                events.PublishOnUIThreadAsync(new ConversionFinishedMessage(ProcessId, ConversionGuid,
                    ConversionFileItemViewModel.ConversionStatus.Aborted));
            }

            // Clear out the conversion folder.
            DirectoryUtilities.Delete(convertFolder);
        }

        #endregion

        #region Construction

        /// <summary>
        ///     Initializes a new instance of the <see cref="ConversionFileItemModel" /> class.
        /// </summary>
        public ConversionFileItemModel(IEventAggregator events, string inputPath, string outputPath,
            Guid conversionGuid, ImportModel importModel, ExportModel exportModel, bool? overwriteExistingFile)
        {
            this.events = events;
            this.importModel = importModel;
            this.exportModel = exportModel;
            convertedSize = 0;
            // The convert folder is created when the item is made, not when the conversion runs.
            convertFolder = DirectoryManager.CreateDirectory("Convert", true);
            OverwriteExistingFile = overwriteExistingFile;
            ConversionGuid = conversionGuid;
            InputPath = ZlpPathHelper.GetFullPath(inputPath);
            OutputPath = ZlpPathHelper.GetFullPath(outputPath);
            // Uses the same file name as OutputPath but inside the convert folder; e.g. out
            // "C:\x\a.stl" becomes "<convert>\a.stl".
            conversionPath = ZlpPathHelper.Combine(convertFolder, ZlpPathHelper.GetFileNameFromFilePath(OutputPath));

            // If the input path is too long, then we have to use the shortened convert folder.
            if (IOUtilities.IsLongPath(InputPath))
            {
                shortInputPath = ZlpPathHelper.Combine(convertFolder, ZlpPathHelper.GetFileNameFromFilePath(InputPath));
            }

            // The notifier forwards the converter callbacks for this GUID to the handlers below.
            var conversionNotifier = new ConversionNotifierModel(conversionGuid);
            conversionNotifier.ServiceStarted += NotifyOfServiceStarted;
            conversionNotifier.ConversionProgressValueChanged += SetProgressValue;
            conversionNotifier.ConversionCompleted += NotifyOfConversionCompleted;
            conversionNotifier.ErrorOccurred += NotifyOfErrorOccurred;
        }

        #endregion
    }
}
