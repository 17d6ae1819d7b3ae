using Caliburn.Micro;
using Quartz;
using Quartz.Impl;
using SpinFire.Commandline;
using SpinFire.Common.Interfaces;
using SpinFire.Common.Managers;
using SpinFire.Common.Messages;
using SpinFire.Common.Services;
using SpinFire.Common.Utilities.Scheduler;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using Key = System.Windows.Input.Key;

namespace SpinFire.ViewModels
{
    /// <summary>
    /// The main window's start: the command line, the steps run once at construction, and the
    /// master-instance pipe through which a second SpinFire hands its files to this one.
    /// </summary>
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Single, InstanceContextMode = InstanceContextMode.Single)]
    public partial class MainViewModel : IMasterInstanceCommunication
    {
        private event EventHandler<EventArguments.F11EventArgs> F11Pressed;

        private IEventAggregator _eventAggregator;
        private ICustomMainWindowManager _windowManager;
        private IMessageBoxManager _messageBoxManager;
        private ITelemetryDisclaimerManager _telemetryDisclaimerManager;
        private InactivityTimerManager _inactivityTimerManager;
        private Utilities.Scheduler scheduler;
        private IDisposable _f11Disposable;
        private Views.MainView _mainView;
        private LanguageSelectViewModel _languageSelectViewModel;
        private SpinFire.Common.Utilities.ApplicationProperties.ScreenMode maximizedScreenMode;
        private string _importFileFilters;
        private string _assemblyImportFileFilters;
        private string _dragFilePath;
        private string _activeDocumentPath;
        private bool? _loginStatus;
        private bool _ignoreNextActivation;
        private bool _disposed;
        private ServiceHost _masterInstanceServiceHost;
        private IScheduler _pipeCommunicationScheduler;

        /// <summary>
        /// The arguments this process was started with (the program path left out); null when there
        /// are none or they do not parse.
        /// </summary>
        public static AllOptions ReadCommandLineArguments()
        {
            return AllOptions.Read(Environment.GetCommandLineArgs().Skip(1));
        }

        private void InitializeStaticComponents()
        {
            UpdateImportFileFilters();
            LogSystemInformation();
        }

        /// <summary>
        /// Opens the master-instance host (one fixed address per machine) on this view model and
        /// starts the scheduler that runs the pipe's timed jobs; both end when the window closes.
        /// </summary>
        private void InitializePipeServerAndClient()
        {
            _pipeCommunicationScheduler = new StdSchedulerFactory(new NameValueCollection { { "quartz.scheduler.instanceName", "SpinFirePipeCommunication" } }).GetScheduler().Result;
            _pipeCommunicationScheduler.JobFactory = new EventJobFactory(_eventAggregator);
            _pipeCommunicationScheduler.Start();

            _masterInstanceServiceHost = Communication.CreateSpinFireMasterInstanceServiceHost(this);
            _masterInstanceServiceHost.Open();
        }

        public async Task<bool> LoadFiles(List<string> filePaths)
        {
            await OpenFilesOrFolders(filePaths.ToArray());
            return true;
        }

        public Task<bool> LoadFilesWithPreset(List<string> filePaths, OpenFileMessage.PerformanceMode presetMode)
        {
            foreach (string filePath in filePaths)
            {
                _eventAggregator.PublishOnUIThread(new OpenFileMessage(filePath, false, null, null, null, null, null, false, presetMode, null));
            }

            return Task.FromResult(true);
        }

        public Task<bool> LoadFilesToCurrentWorkspace(List<string> filePaths)
        {
            _eventAggregator.PublishOnUIThread(new AddDocumentsMessage(filePaths.ToArray()));
            return Task.FromResult(true);
        }

        public Task<bool> ImportFiles(List<string> filePaths)
        {
            _eventAggregator.PublishOnUIThread(new ImportFilesMessage(filePaths.ToArray()));
            return Task.FromResult(true);
        }

        /// <summary>
        /// Opens each file; a folder stands for every file under it.
        /// </summary>
        private Task OpenFilesOrFolders(string[] paths)
        {
            IEnumerable<string> files = paths.SelectMany(p => Directory.Exists(p) ? Directory.EnumerateFiles(p, "*", SearchOption.AllDirectories) : new[] { p });
            return Task.WhenAll(files.ToList().Select(OpenFileAsync));
        }

        /// <summary>
        /// A held key repeats only undo and redo; the other shortcuts run once per press.
        /// </summary>
        private void OnKeyHandler(Key key, bool isRepeat)
        {
            HandleKeyDown(key, isRepeat);
        }

        /// <summary>
        /// Keys pressed in a viewer process arrive here through KeyboardMessage.
        /// </summary>
        private void OnPreviewKeyDown(Key key, bool isRepeat)
        {
            HandleKeyDown(key, isRepeat);
        }
    }
}
