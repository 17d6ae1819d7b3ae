/*
 * Starts the WPF app so that the first process owns a named auto-reset event, and later launches
 * either run their own window or hand their files to that process. Main calls
 * SetAppAsSingletonInstance before building the app, and the background listener reads the name
 * stored in SingleAppLock to raise the main window each time the event is signalled.
 */
namespace SpinFire
{
    using SpinFire.Common.Interfaces;
    using System;
    using System.Linq;
    using System.ServiceModel;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using SpinFire.Commandline;
    using SpinFire.Common.Services;
    using SpinFire.Workspace.ViewModels;
    using global::SpinFire.Common.Properties;
    using SpinFire.ViewModels;

    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Holds the identifier passed at startup; once it is set, a second call to
        /// SetAppAsSingletonInstance throws.
        /// </summary>
        private static string _imLock;

        private static string SingleAppLock
        {
            get { return _imLock; }
            set { _imLock = value; }
        }

        /// <summary>
        /// Any exception while building the named-pipe channel to the running process yields null,
        /// and that null goes on to LoadFilesWithOptions unchanged.
        /// </summary>
        private static IMasterInstanceCommunication GetMasterInstance()
        {
            try
            {
                return new ServiceClientWrapper<IMasterInstanceCommunication>("net.pipe://localhost/SpinFireMasterInstance/", string.Empty).GetPipeChannel();
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// True means this process runs its own app; false means it handed off to a running process
        /// and should exit.
        /// </summary>
        private static bool SetAppAsSingletonInstance(string sharedMemIdentifier)
        {
            if (SingleAppLock != null)
                throw new InvalidOperationException("ApplicationAlreadyRunning");

            SingleAppLock = sharedMemIdentifier;

            var id = "SingleAppInstanceWaitHandle:" + sharedMemIdentifier;

            EventWaitHandle wh;
            // If the event already exists, another process is already listening under the same
            // identifier.
            if (EventWaitHandle.TryOpenExisting(id, out wh))
            {
                var cmdArgs = MainViewModel.ReadCommandLineArguments();
                var files = WorkspaceViewModel.CreateStartupFileList(cmdArgs != null ? cmdArgs.FilePaths.ToList() : null);

                // With no files to open, this process starts its own app instead of raising the
                // running one.
                if (files.Count == 0)
                    return true;

                // If the setting is on and no file is a share link, the files open in a separate
                // app.
                if (ApplicationSettings.Default.OpenFilesInNewSfInstanceEnabled && files.All(f => !WorkspaceViewModel.IsShareLink(f)))
                    return true;

                // If no active arguments were specified then there is nothing to do.
                if (cmdArgs == null)
                    return false;

                // Signal the running instance to bring itself to the front.
                wh.Set();

                // We make the initial open file request
                var masterInstance = GetMasterInstance();
                MainViewModel.LoadFilesWithOptions(cmdArgs, masterInstance, files);

                return false;
            }
            // LongRunning gives the listener its own thread, because it blocks for the whole run.
            var sfInstance = new Task(RestoreSfInstance, TaskCreationOptions.LongRunning);
            sfInstance.Start();

            return true;
        }

        [STAThread]
        public static void Main()
        {
            var setAsSingleInstance = SetAppAsSingletonInstance("SpinFire Insight");
            if (!setAsSingleInstance)
            {
                return;
            }

            var app = new App();
            app.InitializeComponent();
            app.Run();
        }

        /// <summary>
        /// Auto-reset means each Set from a later launch releases exactly one wait.
        /// </summary>
        private static void RestoreSfInstance()
        {
            var sfWaitHandle = new EventWaitHandle(false, EventResetMode.AutoReset, "SingleAppInstanceWaitHandle:" + SingleAppLock);
            while (sfWaitHandle.WaitOne())
            {
                // The window is raised on the UI thread, and only once Application.Current is this
                // App.
                if (Application.Current is App)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var procHandle = System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle;

                        // Activate the main instance; only a minimized window is restored, so a
                        // maximized one stays maximized
                        var isMinimized = Application.Current.MainWindow?.WindowState == WindowState.Minimized;
                        SpinFire.Controls.PInvoke.Win32.ShowWindow(procHandle, isMinimized ? 9 : 5);
                        SpinFire.Controls.PInvoke.Win32.SetForegroundWindow(procHandle);
                    }));
                }
            }
        }
    }
}
