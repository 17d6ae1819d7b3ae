using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using Caliburn.Micro;
using SpinFire.Common.EventArguments;
using SpinFire.Common.Interfaces;
using SpinFire.Common.Managers;
using SpinFire.Common.Messages;
using SpinFire.Common.Models;
using SpinFire.Common.Services;
using SpinFire.Common.Utilities;
using SpinFire.Controls.Utilities;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Export;
using SpinFire.Graphics.Models.Import;
using SpinFire.IO;
using SpinFire.License;
using SpinFire.Library.Messages;
using SpinFire.Library.ViewModels;
using SpinFire.UI.Graphics.Utilities;
using Task = System.Threading.Tasks.Task;
using ZetaLongPaths;

namespace SpinFire.Library.Models
{
    /// <summary>
    ///     Containing the models and data for the conversion.
    /// </summary>
    public class ConversionModel : IHandle<ConversionFinishedMessage>
    {
        #region Constants

        /// <summary>
        /// Upper bound on converter processes running at once; further items wait in the queue
        /// until a process frees up.
        /// </summary>
        private const int MaximumConversions = 2;

        #endregion

        #region Static Fields

        /// <summary>
        /// Static so that IsAnyConversion reflects every instance, but each constructor resets it
        /// to zero, so creating a second model discards the count held by the first.
        /// </summary>
        private static int concurrentConversions;

        #endregion

        #region Public Properties

        /// <summary>
        ///     Gets a bool indicating whether or not there is a conversion model currently running.
        /// </summary>
        public static bool IsAnyConversion
        {
            get => concurrentConversions > 0;
        }

        #endregion

        #region Internal Fields/State

        /// <summary>
        /// Maps a converter process id to its pipe channel. The entry is added as null when the
        /// process starts and is filled in only once the converter reports ServiceStarted.
        /// </summary>
        private readonly Hashtable pipeChannels;

        private Queue<ConversionFileItemModel> conversionQueue;

        #endregion

        #region Methods

        /// <summary>
        ///     Starts the conversion.
        /// </summary>
        private void StartConversion()
        {
            // dequeue is NOT thread safe
            // it must be on the main thread
            var current = conversionQueue.Dequeue();

            // start conversion
            current.ServiceStarted += ServiceStarted;
            ConvertFile(current.ConversionGuid.ToString());
        }
        
        /// <summary>
        /// Called after a converter finishes while items are still waiting. When a slot is free a
        /// new process is launched; otherwise the next item is sent down the pipe of the converter
        /// that just finished, so that process is reused.
        /// </summary>
        private void StartConversion(int processId)
        {
            // Start a new converter process if there is room for one.
            if (concurrentConversions < MaximumConversions)
            {
                // Dequeues the next item and launches a fresh converter process for it.
                StartConversion();
                return;
            }

            // Reuses the finished converter's channel and id; if its ServiceStarted never arrived,
            // the channel looked up here is still null.
            var next = conversionQueue.Dequeue();
            Task.Run(() => { next.Convert((IMasterToConverterCommunication)pipeChannels[processId], processId); });
        }

        /// <summary>
        ///     Invokes the conversion process.
        /// </summary>
        /// <param name="conversionGuid"> The conversion GUID. </param>
        private void ConvertFile(string conversionGuid)
        {
            // The id of this application's own process, passed so the converter knows which
            // process started it.
            var processId = Process.GetCurrentProcess().Id;

            string processIdStr = processId.ToString();
            // A fresh endpoint name is made for each launch, while the return endpoint is the
            // conversion GUID, which ties the converter's callbacks to one queued item.
            string masterToConverterEndpoint = Guid.NewGuid().ToString();
            string converterToMasterEndpoint = conversionGuid.ToString();

            var info = new ProcessStartInfo
            {
                FileName = "SpinFire.Converter.exe",
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                RedirectStandardInput = true,
                ErrorDialog = false,
                UseShellExecute = false,
                CreateNoWindow = true,
                Arguments = $"ProcessID={processIdStr}, MasterToConverterEndPoint={masterToConverterEndpoint}, ConverterToMasterEndPoint={converterToMasterEndpoint}"
            };

            var process = new Process();

            process.StartInfo = info;
            process.EnableRaisingEvents = true;
            process.Exited += ConversionProcessExited;
            process.OutputDataReceived += ConversionOutputDataReceived;
            process.ErrorDataReceived += ConversionErrorDataReceived;

            // Changes the error mode while the process starts and its priority is set; the mode is
            // restored when the using block ends.
            using (new ChangeErrorMode(3u))
            {
                process.Start();
                process.BeginOutputReadLine();
                process.BeginErrorReadLine();
                process.PriorityClass = ProcessPriorityClass.Normal;
            }

            // Adds the process with a null channel and counts it toward the limit. Hashtable.Add
            // throws if the id is already present.
            pipeChannels.Add(process.Id, null);
            concurrentConversions++;
        }

        /// <summary>
        ///     Event handler for the conversion process exting.
        /// </summary>
        /// <param name="sender"> The sender. </param>
        /// <param name="eventArgs"> The event arguments. </param>
        private void ConversionProcessExited(object sender, EventArgs eventArgs)
        {
            var process = sender as Process;

            if (process == null)
            {
                return;
            }

            Execute.OnUIThread(() =>
            {
                // Decrements only when the id is still tracked, so an exit that follows a
                // ConversionFinishedMessage for the same id is not counted twice.
                if (pipeChannels.ContainsKey(process.Id))
                {
                    concurrentConversions--;
                    pipeChannels.Remove(process.Id);

                    // Only a tracked id goes on to start the next queued item.
                    HandleConversionCompleted(process.Id);
                }
            });
        }

        private void HandleConversionCompleted(int processId)
        {
            // check if there is another file to convert then run it
            if (conversionQueue.Count > 0)
            {
                // Leaves the channel and counter in place so the waiting item can reuse this
                // converter.
                StartConversion(processId);
                return;
            }

            // Notify the conversion service that we are done
            if (pipeChannels.ContainsKey(processId))
            {
                // Fire and forget
                async Task NotifyConversionServiceComplete(IMasterToConverterCommunication pipe)
                {
                    await pipe.Close();
                    ServiceClientWrapperBase<IMasterToConverterCommunication>.DisposePipeChannel(pipe);
                }

                // Closes the pipe and disposes the channel without blocking; ExecuteSafeAsync
                // receives any failure from the close.
                PipeChannelUtilities.ExecuteSafeAsync<IMasterToConverterCommunication>((IMasterToConverterCommunication)pipeChannels[processId],
                    NotifyConversionServiceComplete);

                // Set counter
                concurrentConversions--;
                pipeChannels.Remove(processId);
            }
        }

        // The server wants to send us all the information about the conversion.
        private void ServiceStarted(object sender, ServiceStartedEventArgs eventArgs)
        {
            // Setup a proxy to invoke the message
            var serviceClientWrapper = new ServiceClientWrapper<IMasterToConverterCommunication>(@"net.pipe://localhost/" + "SpinFireMasterToConverter/", eventArgs.EndPoint);

            // Replaces the null placeholder that ConvertFile stored for this process id.
            pipeChannels[eventArgs.ProcessId] = serviceClientWrapper.GetPipeChannel();

            // Send the invoke to start the conversion. Fire and forget
            Task.Run(() => ((ConversionFileItemModel)sender).Convert((IMasterToConverterCommunication)pipeChannels[eventArgs.ProcessId], eventArgs.ProcessId));
        }

        /// <summary>
        ///     Wires up the output data received event and prints them out so we can see when the status is changed.
        /// </summary>
        /// <param name="sendingProcess"> The sending process. </param>
        /// <param name="outLine"> The out line. </param>
        private void ConversionOutputDataReceived(object sendingProcess, DataReceivedEventArgs outLine)
        {
            // Print the output (like status) to the console for debugging purposes.
            Console.Out.WriteLine(outLine.Data);
        }

        /// <summary>
        ///     Wires up the error data event and prints out the error so we can see why the conversion died.
        /// </summary>
        /// <param name="sendingProcess"> The sending process. </param>
        /// <param name="outLine"> The out line. </param>
        private void ConversionErrorDataReceived(object sendingProcess, DataReceivedEventArgs outLine)
        {
            // Print any errors to the console.
            Console.Error.WriteLine(outLine.Data);
        }

        /// <summary>
        ///     Determines if conversion is licensed.
        /// </summary>
        /// <param name="exportModel"> The export model. </param>
        /// <returns> True if licensed, otherwise false. </returns>
        public static bool ConversionLicensed(ExportModel exportModel)
        {
            // These export types are gated by the authoring permission. Every other type requires
            // the conversion module licence.
            if (exportModel is PellenixExportModel || exportModel is PDF3DExportModel || exportModel is HSFExportModel || exportModel is STLExportModel)
            {
                return LicenseManager.PellenixAuthoringPermitted;
            }
            return LicenseManager.IsLicensed(LicenseManager.LicenseFeatures.ConversionModule);
        }

        public void Handle(ConversionFinishedMessage message)
        {
            // Ignores finished messages for processes this model no longer tracks, such as ones
            // already cleaned up when they exited.
            Execute.OnUIThread(() =>
            {
                if (!pipeChannels.Contains(message.ProcessId))
                {
                    return;
                }

                HandleConversionCompleted(message.ProcessId);
            });
        }

        /// <summary>
        ///     Adds the conversion to queue.
        /// </summary>
        /// <param name="conversionFileItemModel"> The conversion file item model. </param>
        public void AddConversionToQueue(ConversionFileItemModel conversionFileItemModel)
        {
            if (conversionFileItemModel == null)
            {
                return;
            }

            // The item is always queued first; StartConversion then dequeues whichever item is at
            // the head, which need not be this one.
            conversionQueue.Enqueue(conversionFileItemModel);

            if (concurrentConversions >= MaximumConversions)
            {
                return;
            }

            StartConversion();
        }

        public void RemoveConversionsFromQueue(IEnumerable<ConversionFileItemModel> conversionFileItemModels)
        {
            // Builds a new queue without the given items and keeps the order of the rest. Items
            // already dequeued are not affected.
            conversionQueue = new Queue<ConversionFileItemModel>(conversionQueue.Where(queue => !conversionFileItemModels.Contains(queue)));
        }

        public void StopConversionProcesses()
        {
            // Items still queued are reported as aborted. This throws if the "ConversionAborted"
            // resource is missing.
            foreach (var conversionItem in conversionQueue)
            {
                // Notify all the items of the error.
                conversionItem.NotifyOfErrorOccurred(this, new ConversionErrorEventArgs(Application.Current.TryFindResource("ConversionAborted").ToString()));
            }
            conversionQueue.Clear();

            // The keys are copied first because the Exited handlers may remove entries from the
            // table during the loop.
            foreach (var key in pipeChannels.Keys.Cast<int>().ToList())
            {
                try
                {
                    var process = Process.GetProcessById(key);
                    process.Kill();
                }
                catch (Exception exception)
                {
                    // A process that has already exited makes GetProcessById or Kill throw; the
                    // error is logged and the loop goes on.
                    TelemetryManager.TrackException(exception);
                }
            }
        }

        #endregion

        #region Construction

        /// <summary>
        ///     Initializes a new instance of the <see cref="ConversionModel" /> class.
        /// </summary>
        public ConversionModel(IEventAggregator events)
        {
            // Register
            events.Subscribe(this);

            // Reset on construction, which also clears the count of any earlier instance.
            concurrentConversions = 0;
            conversionQueue = new Queue<ConversionFileItemModel>();
            pipeChannels = new Hashtable();
        }

        #endregion
    }
}
