using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Scripting.Hosting.Shell;
using SpinFire.Controls.PythonNETCompletionWindow;

namespace SpinFire.Controls.PythonNETConsole
{
    /// <summary>
    /// The interactive Python console: lines typed in the editor run through the script engine
    /// manager, and the engine's output, prompts and input requests go through the editor.
    /// </summary>
    public sealed class PythonNETConsole : IScriptConsole, IDisposable
    {
        private const string Prompt = ">>> ";

        /// <summary>
        /// The engine scope every typed line runs in, so names set on one line stay for the next.
        /// </summary>
        public const string ScopeName = "console";

        private readonly ConsoleTextEditor _textEditor;
        private IScriptEngineManager _scriptEngineManager;
        private TaskCompletionSource<string> _pendingInput;

        public PythonNETConsole(ConsoleTextEditor textEditor, Type languageContextType)
        {
            _textEditor = textEditor;
            LanguageContextType = languageContextType;
            _textEditor.LineEntered += OnLineEntered;
            _textEditor.TextEditor.GotKeyboardFocus += OnGotKeyboardFocus;
        }

        /// <summary>
        /// The language context the console's commands belong to.
        /// </summary>
        public Type LanguageContextType { get; }

        public event EventHandler ConsoleInitialized;

        public event EventHandler ConsoleActivated;

        public bool IsExecuting { get; private set; }

        public IScriptVariablesProvider ScriptVariablesProvider { get; set; }

        /// <summary>
        /// The engine the console runs lines on; the engine's output is written to the console and
        /// its input requests are read from it.
        /// </summary>
        public IScriptEngineManager ScriptEngineManager
        {
            get => _scriptEngineManager;
            set
            {
                if (_scriptEngineManager != null)
                {
                    _scriptEngineManager.PythonStdout -= OnPythonStdout;
                }

                _scriptEngineManager = value;
                if (_scriptEngineManager != null)
                {
                    _scriptEngineManager.ScriptConsole = this;
                    _scriptEngineManager.PythonStdout += OnPythonStdout;
                }
            }
        }

        /// <summary>
        /// Shows the first prompt and reports the console ready.
        /// </summary>
        public void Initialize()
        {
            _textEditor.Write(Prompt);
            ConsoleInitialized?.Invoke(this, EventArgs.Empty);
        }

        public Dictionary<string, object> GetContextVariablesByName()
        {
            return ScriptVariablesProvider?.GetContextVariablesByName() ?? new Dictionary<string, object>();
        }

        /// <summary>
        /// Output of any style is written as plain text.
        /// </summary>
        public Task WriteAsync(string text, Style style)
        {
            return Task.Run(() => _textEditor.Write(text));
        }

        public Task WriteLineAsync(string text, Style style)
        {
            return WriteAsync(text + Environment.NewLine, style);
        }

        /// <summary>
        /// Shows the prompt and completes with the next line the user enters.
        /// </summary>
        public Task<string> GetInput(string prompt)
        {
            _pendingInput = new TaskCompletionSource<string>();
            _textEditor.Write(prompt);
            return _pendingInput.Task;
        }

        /// <summary>
        /// Ends a pending input request of a script that is being stopped: the script reads an
        /// empty line.
        /// </summary>
        public void InterruptReadingInput()
        {
            var pendingInput = _pendingInput;
            _pendingInput = null;
            pendingInput?.TrySetResult(string.Empty);
        }

        private async void OnLineEntered(object sender, PythonStdoutEventArgs e)
        {
            // A line typed while a script waits for input answers the script.
            var pendingInput = _pendingInput;
            if (pendingInput != null)
            {
                _pendingInput = null;
                pendingInput.SetResult(e.Text);
                return;
            }

            if (_scriptEngineManager == null || IsExecuting || string.IsNullOrWhiteSpace(e.Text))
            {
                _textEditor.Write(Prompt);
                return;
            }

            IsExecuting = true;
            try
            {
                await _scriptEngineManager.ExecuteCode<object>(e.Text, GetContextVariablesByName(), scopeName: ScopeName, execResultHandler: WriteValue);
            }
            catch (Exception exception)
            {
                _textEditor.Write(exception.Message + Environment.NewLine);
            }
            finally
            {
                IsExecuting = false;
            }

            _textEditor.Write(Prompt);
        }

        /// <summary>
        /// Shows a line's value as the Python prompt does; a statement's value is None and shows
        /// nothing.
        /// </summary>
        private void WriteValue(object value)
        {
            var text = value?.ToString();
            if (text != "None")
            {
                _textEditor.Write(text + Environment.NewLine);
            }
        }

        private void OnPythonStdout(object sender, PythonStdoutEventArgs e)
        {
            _textEditor.Write(e.Text);
        }

        private void OnGotKeyboardFocus(object sender, EventArgs e)
        {
            ConsoleActivated?.Invoke(this, EventArgs.Empty);
        }

        public void Dispose()
        {
            ScriptEngineManager = null;
            _textEditor.LineEntered -= OnLineEntered;
            _textEditor.TextEditor.GotKeyboardFocus -= OnGotKeyboardFocus;
        }
    }
}
