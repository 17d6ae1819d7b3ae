using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows;
using Caliburn.Micro;
using Microsoft.Scripting.Hosting.Shell;
using Style = Microsoft.Scripting.Hosting.Shell.Style;
using SpinFire.Common.Interfaces;
using SpinFire.Common.Messages;
using SpinFire.Common.Messages.Scripting;
using SpinFire.Controls.PythonNETCompletionWindow;
using SpinFire.Controls.PythonNETConsole;
using SpinFire.Scripting.Utilities;
using SpinFire.Scripting.Managers;
using SpinFire.Scripting.Interfaces;
using SpinFire.Scripting.Views;
using SpinFire.Scripting.Providers;
using SpinFire.Common.Managers;

namespace SpinFire.Scripting.ViewModels {
    /// <summary>
    /// The <see cref="PythonNETConsoleContainerViewModel"/> class represents a view model associated with <see cref="PythonNETConsoleContainerView"/> class.
    /// </summary>
    public class PythonNETConsoleContainerViewModel : Screen, IDisposable, IHandle<UpdateThemeMessage>, IHandle<RunPythonNETScriptMessage>, IHandle<StopPythonNETScriptMessage> {
        #region Fields & Properties

        #region Managers

        /// <summary>
        /// Stores the reference to the <see cref="IEventAggregator"/> instance.
        /// </summary>
        private readonly IEventAggregator _events;

        /// <summary>
        /// Stores the reference to the <see cref="ICustomMainWindowManager"/> instance.
        /// </summary>
        private readonly ICustomMainWindowManager _windowManager;

        #endregion

        #region Queue

        /// <summary>
        /// Stores the queue with scripts to be executed - they will be executed after the PythonNET console is shown
        /// </summary>
        private readonly Queue<RunPythonNETScriptMessage> _scriptExecutionQueue;

        #endregion

        #region Scripting

        /// <summary>
        /// Stores the reference to the <see cref="IScriptContextManager"/> instance.
        /// </summary>
        private readonly IScriptContextManager _scriptContextManager;

        /// <summary>
        /// Stores the reference to the <see cref="PythonNETEngineManager"/> instance.
        /// </summary>
        private PythonNETEngineManager _engineManager;

        #endregion

        #region Other

        /// <summary>
        /// Stores the disposing status.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// Stores the console initialization status.
        /// </summary>
        private bool _isInitialized;

        /// <summary>
        /// Stores whether a script started by <see cref="ExecuteScript"/> has not finished yet.
        /// </summary>
        private bool _isScriptRunning;

        #endregion

        #region Controls

        /// <summary>
        /// Stores the reference to the <see cref="PythonNETConsoleHost"/> instance.
        /// </summary>
        private PythonNETConsoleHost _consoleHost;

        /// <summary>
        /// Stores the reference to the <see cref="ConsoleTextEditor"/> instance.
        /// </summary>
        private ConsoleTextEditor _textEditor;

        #endregion

        #endregion

        #region Methods

        #region Privates

        /// <summary>
        /// Executes when PythonNET console host is created.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event parameter.</param>
        private void Console_Host_Created(object sender, EventArgs e) {
            // Detach so this runs once; Console exists only from this event on, so its
            // initialization hook can't be attached sooner.
            _consoleHost.ConsoleCreated -= Console_Host_Created;
            _consoleHost.Console.ConsoleInitialized += PythonNETConsole_Initialized;
        }

        /// <summary>
        /// Executes when PythonNET console is initialized.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event parameter.</param>
        private void PythonNETConsole_Initialized(object sender, EventArgs e) {
            // One-shot handler. _engineManager is only set here, and ExecuteScript dereferences
            // it, so no script may run before this point.
            _consoleHost.Console.ConsoleInitialized -= PythonNETConsole_Initialized;

            // Get the shared engine manager
            _engineManager = PythonNETEngineManager.Instance;

            // Set engine manager
            _consoleHost.Console.ScriptEngineManager = _engineManager;

            // Set variables provider
            _consoleHost.Console.ScriptVariablesProvider = new ScriptVariablesProvider(_scriptContextManager);

            // Show the console when it gets activated
            _consoleHost.Console.ConsoleActivated += PythonNETConsole_Activated;

            // Execute scripts that precede the PythonNET console initialization
            ExecuteScriptsInQueue();
        }


        /// <summary>
        /// Executes when user activates the PythonNET console.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event parameter.</param>
        private void PythonNETConsole_Activated(object sender, EventArgs e) {
            // Activating the console is what makes it visible in the main window.
            _windowManager.SetConsoleVisibility(true);
        }

        /// <summary>
        /// Initializes the PythonNET console.
        /// </summary>
        private void InitializeConsole() {
            // Exit if already initialized or pythonNET text editor container is not available
            if (_isInitialized || _textEditor == null)
                return;

            // Set before building the host so a later message or visibility change can't create a
            // second one. Queued scripts still wait for ConsoleInitialized.
            _isInitialized = true;

            // Initialize PythonNET console
            _consoleHost = new PythonNETConsoleHost(_textEditor, typeof(ScriptLanguageContext));
            // Subscribe before Run so the creation event cannot fire with no handler attached.
            _consoleHost.ConsoleCreated += Console_Host_Created;
            _consoleHost.Run();
        }

        /// <summary>
        /// Executes when <see cref="IsVisibleChanged"/> dependency property changes.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event properties.</param>
        private void On_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e) {
            if ((bool)e.NewValue)
                InitializeConsole();

            // Detaches after the first change, even a change to hidden; initialization then
            // happens only through a run message.
            if (sender is PythonNETConsoleContainerView c)
                c.IsVisibleChanged -= On_IsVisibleChanged;
        }

        /// <summary>
        /// Executes a specified Python script code.
        /// </summary>
        /// <param name="pythonCode">Python code to execute.</param>
        /// <param name="fileName">Filename of the associated code file.</param>
        /// <returns>False when a script or console line is still running, so this one was not started.</returns>
        private bool ExecuteScript(string pythonCode, string fileName = null) {
            // Exit if a script is already being executed; the flag is set before the thread starts,
            // so a second call made at once sees it.
            if (_isScriptRunning || _engineManager.IsExecuting || _consoleHost.Console.IsExecuting)
                return false;

            _isScriptRunning = true;

            // The thread ends at the first await, and the rest resumes on thread-pool threads.
            Thread trd = new Thread(async () => {

                // Published from a worker thread, so subscribers receive Started off the UI
                // thread.
                _events.PublishOnCurrentThread(new PythonNETScriptStatusMessage(PythonNETScriptStatusMessage.PythonNETScriptStatus.Started));

                // Echo the file name only when one was given.
                if (!string.IsNullOrEmpty(fileName))
                    await _consoleHost.Console.WriteLineAsync(fileName, Style.Out);

                // Errors go to the console instead of propagating, so Ended is still published.
                try {
                    // Execute the script
                    await _engineManager.ExecuteCode<object>(pythonCode, _consoleHost.Console.GetContextVariablesByName());
                } catch (Exception e) {
                    await _consoleHost.Console.WriteLineAsync(e.Message, Style.Error);
                }

                // A fresh prompt after the script's output leaves the console ready for input.
                await _consoleHost.Console.WriteAsync(">>> ", Style.Out);

                _events.PublishOnCurrentThread(new PythonNETScriptStatusMessage(PythonNETScriptStatusMessage.PythonNETScriptStatus.Finished));

                // The next queued script starts on the UI thread, which owns the queue.
                Execute.OnUIThread(() => {
                    _isScriptRunning = false;
                    ExecuteScriptsInQueue();
                });
            }) {
                // A background thread does not keep the process alive on shutdown.
                IsBackground = true
            };

            trd.Start();
            return true;
        }


        /// <summary>
        /// Executes stored scripts from the execution queue (execution queue is used for scripts which are sent before the embedded PythonNET console is initialized).
        /// </summary>
        private void ExecuteScriptsInQueue() {
            // A script leaves the queue only once it has started; while one runs, the rest stay
            // queued and the finished script runs the queue again.
            while (_scriptExecutionQueue.Count > 0) {
                RunPythonNETScriptMessage message = _scriptExecutionQueue.Peek();
                if (!ExecuteScript(message.ScriptBody, message.ScriptName))
                    return;
                _scriptExecutionQueue.Dequeue();
            }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Overrides <see cref="Screen.OnActivate"/> method.
        /// </summary>
        protected override void OnActivate() {
            base.OnActivate();
            // Re-subscribe after a deactivation removed the handlers; the constructor covers first
            // use.
            _events.Subscribe(this);
        }

        /// <summary>
        /// Overrides <see cref="Screen.OnDeactivate(bool)"/> method.
        /// </summary>
        /// <param name="close">Indicates whether the screen should be closed.</param>
        protected override void OnDeactivate(bool close) {
            // While deactivated, run, stop and theme messages are not received and nothing is
            // queued.
            _events.Unsubscribe(this);
            base.OnDeactivate(close);
        }

        /// <summary>
        /// Executes when user interface has loaded.
        /// </summary>
        /// <param name="view">Reference to the view.</param>
        protected override void OnViewLoaded(object view) {
            base.OnViewLoaded(view);

            // Exit if the view is incompatible
            if (view is not PythonNETConsoleContainerView input)
                return;

            // Initialize the console after the visible changed event is fired
            input.IsVisibleChanged += On_IsVisibleChanged;

            // Wrap the text editor and load the syntax highlightings
            _textEditor = new ConsoleTextEditor(input.PythonNETConsoleTextEditor);
            // Apply highlighting for the current theme now; UpdateThemeMessage reloads it later.
            _textEditor.ReloadSyntaxHighlighting(ScriptingUtilities.LoadSyntaxHighlighting());

            // A view shown visible from the start (the home scripts panel's console) sends no
            // visibility change, so the console starts now and runs the scripts already queued.
            if (input.IsVisible)
                InitializeConsole();
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Disposes the resources.
        /// </summary>
        /// <param name="disposing">Indicates whether the managed resources must be disposed.</param>
        protected virtual void Dispose(bool disposing) {
            // Exit if already disposed
            if (_disposed)
                return;

            // Managed objects are touched only when disposing; from the finalizer they may already
            // be collected.
            if (disposing) {
                // Clear everything
                _textEditor?.Dispose();
                _textEditor = null;

                // Unsubscribe from events
                if (_consoleHost != null) {

                    // Console can be null if the host never finished creating it; detach before
                    // disposing the host.
                    if(_consoleHost.Console != null)
                        _consoleHost.Console.ConsoleActivated -= PythonNETConsole_Activated;

                    _consoleHost.Dispose();
                    _consoleHost = null;
                }

                // Unsubscribe from events
                if (GetView() is PythonNETConsoleContainerView view) {
                    // The visibility handler is still attached if the view never changed
                    // visibility.
                    view.IsVisibleChanged -= On_IsVisibleChanged;
                }
            }

            // Set on both paths so a second Dispose does nothing.
            _disposed = true;
        }

        #endregion

        #region Interface Implementations

        #region IHandle<in TMessage>

        /// <summary>
        /// Executes incoming message.
        /// </summary>
        /// <param name="message">Incoming message.</param>
        public void Handle(RunPythonNETScriptMessage message) {
            // Exit it the message is not associated with the shared context manager
            if (message.Sender is not IScriptContextManager manager || manager != _scriptContextManager)
                return;

            // A script shows its console, as the home panel's BeforeRunScript shows its own; a
            // document's panes start hidden, and activation comes only from keyboard focus.
            _windowManager.SetConsoleVisibility(true);

            // Add message to the queue
            _scriptExecutionQueue.Enqueue(message);

            // Execute the script now or later; while the console is still starting, the queue is
            // run by ConsoleInitialized
            if (!_isInitialized)
                InitializeConsole();
            else if (_engineManager != null)
                ExecuteScriptsInQueue();

            // Tracked for every accepted request, including ones that are only queued or later
            // cleared by a stop.
            TelemetryManager.TrackEvent(TelemetryManager.Scripting, string.Empty);
        }

        /// <summary>
        /// Executes incoming message.
        /// </summary>
        /// <param name="message">Incoming message.</param>
        public void Handle(StopPythonNETScriptMessage message) {
            // Exit if the text editor hasn't been initialized yet
            if (!_isInitialized)
                return;

            // Terminate script execution; scripts still queued are not started afterwards
            _scriptExecutionQueue.Clear();
            _consoleHost.Console?.InterruptReadingInput();
            // Null when initialization started but ConsoleInitialized hasn't fired yet.
            _engineManager?.Terminate();
            _windowManager.CancelFocusAndMeasurements();

            // Ended is published even if nothing was running, so listeners may see it twice for
            // one script.
            _events.PublishOnCurrentThread(new PythonNETScriptStatusMessage(PythonNETScriptStatusMessage.PythonNETScriptStatus.Finished));
        }

        /// <summary>
        /// Executes incoming message.
        /// </summary>
        /// <param name="message">Incoming message.</param>
        public void Handle(UpdateThemeMessage message) {
            // Null before the view loads and after Dispose; theme changes then are ignored.
            _textEditor?.ReloadSyntaxHighlighting(ScriptingUtilities.LoadSyntaxHighlighting());
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// Executes when intended to destroy the instance.
        /// </summary>
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #endregion

        #endregion

        #region Constructors

        /// <summary>
        /// Constructs the new instance of the <see cref="PythonNETConsoleContainerViewModel"/> class.
        /// </summary>
        /// <param name="events">Stores the reference to the <see cref="IEventAggregator"/> instance.</param>
        /// <param name="windowManager">Stores the reference to the <see cref="ICustomMainWindowManager"/> instance.</param>
        /// <param name="scriptManager">Stores the reference to the <see cref="IScriptContextManager"/> instance.</param>
        public PythonNETConsoleContainerViewModel(IEventAggregator events, ICustomMainWindowManager windowManager, IScriptContextManager scriptManager) {
            _events = events;
            // Subscribed at once so run messages are queued even before the view is shown.
            _events.Subscribe(this);
            _windowManager = windowManager;
            _scriptContextManager = scriptManager;
            _scriptExecutionQueue = new Queue<RunPythonNETScriptMessage>();
        }

        /// <summary>
        /// Destructs the instance (called by garbage collector).
        /// </summary>
        ~PythonNETConsoleContainerViewModel() {
            // Passes false, so only the disposed flag is set and managed objects are left alone.
            Dispose(false);
        }

        #endregion
    }
}
