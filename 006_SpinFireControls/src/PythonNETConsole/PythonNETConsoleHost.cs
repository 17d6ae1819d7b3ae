using System;

namespace SpinFire.Controls.PythonNETConsole
{
    /// <summary>
    /// Creates the Python console on an editor: ConsoleCreated is raised once the console exists
    /// (so its events can be joined), then the console is initialized.
    /// </summary>
    public sealed class PythonNETConsoleHost : IDisposable
    {
        private readonly ConsoleTextEditor _textEditor;
        private readonly Type _languageContextType;

        public PythonNETConsoleHost(ConsoleTextEditor textEditor, Type languageContextType)
        {
            _textEditor = textEditor;
            _languageContextType = languageContextType;
        }

        public event EventHandler ConsoleCreated;

        public PythonNETConsole Console { get; private set; }

        public void Run()
        {
            Console = new PythonNETConsole(_textEditor, _languageContextType);
            ConsoleCreated?.Invoke(this, EventArgs.Empty);
            Console.Initialize();
        }

        public void Dispose()
        {
            Console?.Dispose();
            Console = null;
        }
    }
}
