using System;
using System.Windows.Input;
using ICSharpCode.AvalonEdit;
using ICSharpCode.AvalonEdit.Highlighting;

namespace SpinFire.Controls.PythonNETConsole
{
    /// <summary>
    /// The text editor of the Python console: output is appended at the end, and the text typed
    /// after the last output is handed on as a line when Enter is pressed.
    /// </summary>
    public sealed class ConsoleTextEditor : IDisposable
    {
        /// <summary>
        /// Where the user's input starts: everything before it is output.
        /// </summary>
        private int _inputStart;

        public ConsoleTextEditor(TextEditor textEditor)
        {
            TextEditor = textEditor;
            TextEditor.PreviewKeyDown += OnPreviewKeyDown;
        }

        public TextEditor TextEditor { get; }

        /// <summary>
        /// A line the user entered.
        /// </summary>
        public event EventHandler<PythonStdoutEventArgs> LineEntered;

        public void ReloadSyntaxHighlighting(IHighlightingDefinition highlightingDefinition)
        {
            TextEditor.SyntaxHighlighting = highlightingDefinition;
        }

        /// <summary>
        /// Appends output (on the editor's thread) and moves the input start after it.
        /// </summary>
        public void Write(string text)
        {
            TextEditor.Dispatcher.Invoke(() =>
            {
                TextEditor.Document.Insert(TextEditor.Document.TextLength, text);
                _inputStart = TextEditor.Document.TextLength;
                TextEditor.CaretOffset = _inputStart;
            });
        }

        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Enter)
            {
                return;
            }

            e.Handled = true;
            var document = TextEditor.Document;
            string line = document.GetText(_inputStart, document.TextLength - _inputStart);
            document.Insert(document.TextLength, Environment.NewLine);
            _inputStart = document.TextLength;
            LineEntered?.Invoke(this, new PythonStdoutEventArgs(line));
        }

        public void Dispose()
        {
            TextEditor.PreviewKeyDown -= OnPreviewKeyDown;
        }
    }
}
