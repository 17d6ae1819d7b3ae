/*
 * Runs a converter process that hosts a named-pipe service for the master, optionally tells the
 * master it has started, then blocks until it may exit. Main reads key=value arguments, opens the
 * master-to-converter host, watches the master process by ID, and then polls CanExit once a
 * second. Exit needs two static flags together: no conversion running and _closingFlag set. A
 * one-shot timer sets _closingFlag after DelayTime. Ending a conversion clears the flag, so a
 * further timer run is needed before exit.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime;
using System.ServiceModel;
using System.Threading;
using System.Timers;
using Caliburn.Micro;
using SpinFire.Common.Interfaces;
using SpinFire.Common.Services;
using SpinFire.Common.Utilities;
using ApplicationProperties = SpinFire.Common.Utilities.ApplicationProperties;

namespace SpinFire.Converter
{
    public static class Converter
    {
        /// <summary>
        /// Timer interval in milliseconds: the process may exit about 3 s after the timer starts,
        /// if no conversion is running.
        /// </summary>
        private const int DelayTime = 3000;
        private const int DelayTimeSleep = 1000;

        private static bool _closingFlag = false;
        private static bool _isAnyConversion;

        public static bool IsAnyConversion
        {
            get => _isAnyConversion;
            set
            {
                _isAnyConversion = value;

                // Clearing the conversion state also clears the closing flag. If the timer already
                // fired before a conversion ended, CanExit stays false until RestartTimer runs the
                // timer again.
                if (!_isAnyConversion)
                    _closingFlag = false;
            }
        }

        public static bool CanExit => !IsAnyConversion && _closingFlag;

        private static System.Timers.Timer _timer = new System.Timers.Timer(DelayTime);

        /// <summary>
        /// Runs before Main and points .NET profile-guided JIT at a profile file, so later starts
        /// can compile startup code ahead.
        /// </summary>
        static Converter()
        {
            ProfileOptimization.SetProfileRoot(ApplicationProperties.ProfilesLocalApplicationDataPath);
            ProfileOptimization.StartProfile("SpinFire.Converter.Startup.Profile");
        }

        private static void Main(string[] args)
        {
            ApplicationProperties.Initialize();
            // The licence file is read once, as the converter starts.
            SpinFire.Workspace.Managers.WorkspaceManager.IsReaderLicenseValid(false, false, out _);
            var arguments = new Dictionary<string, string>();

            foreach (var arg in args)
            {
                // An argument without '=' makes argLine[1] throw, and text after a second '=' is
                // dropped. Commas are trimmed from both ends, so "ProcessID=42," gives key
                // ProcessID with value 42. A repeated key makes Add throw.
                var argLine = arg.Trim().Split('=');
                arguments.Add(argLine[0].Trim(','), argLine[1].Trim(','));
            }

            // MasterToConverterEndPoint and ProcessID are required; a missing key throws
            // KeyNotFoundException.
            var masterToConverterCommunicationEndPoint = arguments["MasterToConverterEndPoint"];

            var masterToConverterCommunication = OpenMasterConverterCommunication(masterToConverterCommunicationEndPoint);

            BindProcessExitHandler(arguments["ProcessID"], masterToConverterCommunication);

            if (arguments.Keys.Contains("ConverterToMasterEndPoint"))
                RunPreconverter(
                    arguments["ConverterToMasterEndPoint"],
                    masterToConverterCommunicationEndPoint
                );

            // The timer starts only after the host is open and the optional start notice is sent,
            // so the 3 s grace period counts from then.
            SetTimerJob();
            WaitForConversionEnd();
        }

        private static void SetTimerJob()
        {
            _timer.Elapsed += _timer_Elapsed;
            _timer.AutoReset = false;
            _timer.Start();
        }

        /// <summary>
        /// Opens a one-off channel to the master's pipe, identified by clientId, reports this
        /// process's ID and the endpoint it listens on, then closes the channel.
        /// </summary>
        static void RunPreconverter(string clientId, string masterToConverterEndPoint)
        {
            var fac = new ServiceClientWrapper<IConverterToMasterCommunication>(
                "net.pipe://localhost/SpinFireConverterToMaster/",
                clientId
            );

            var channel = fac.GetPipeChannel();

            PipeChannelUtilities.ExecuteSafe(
                channel,
                (client) => client.NotifyOfServiceStarted(
                    Process.GetCurrentProcess().Id,
                    masterToConverterEndPoint
                )
            );

            ((ICommunicationObject)channel).Close();
        }

        /// <summary>
        /// The returned object keeps its host open for the process's lifetime and is handed to the
        /// exit handler.
        /// </summary>
        static MasterToConverterCommunication OpenMasterConverterCommunication(string endPoint)
        {
            var eventAggregator = new EventAggregator();
            var masterToConverterCommunication = new MasterToConverterCommunication(eventAggregator);

            var close = Communication.CreateSpinFireMasterToConverterServiceHost(
                masterToConverterCommunication,
                endPoint
            );

            close.Open();

            return masterToConverterCommunication;
        }

        /// <summary>
        /// Keeps Main, and so the process, alive; Main returns once the loop ends.
        /// </summary>
        static void WaitForConversionEnd()
        {
            while (!CanExit)
            {
                Thread.Sleep(DelayTimeSleep);
            }
        }

        /// <summary>
        /// Raised on a thread-pool thread; with AutoReset false it fires once per Start.
        /// </summary>
        private static void _timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            _closingFlag = true;
        }

        private static void BindProcessExitHandler(string procId, MasterToConverterCommunication masterToConverterCommunication)
        {
            var process = Process.GetProcessById(int.Parse(procId));
            process.EnableRaisingEvents = true;
            // If the master dies mid-conversion, the converter finishes that conversion and drops
            // its channel to the master. Otherwise the timer restarts and the process ends about 3
            // s later.
            process.Exited += (s, a) => {
                if (IsAnyConversion)
                {
                    masterToConverterCommunication.CloseAfterConversion = true;
                    masterToConverterCommunication
                        .DisposeConverterToMasterPipeChannel();
                }
                else
                    RestartTimer();
            };
        }

        /// <summary>
        /// Clears the flag first so CanExit is false until this new timer run elapses.
        /// </summary>
        public static void RestartTimer()
        {
            _closingFlag = false;
            _timer.Start();
        }
    }
}
