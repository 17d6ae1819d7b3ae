using System;
using System.ComponentModel;
using System.Windows.Media;
using ICSharpCode.AvalonEdit.CodeCompletion;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;

namespace SpinFire.Controls.PythonNETCompletionWindow
{
    /// <summary>
    /// One completion entry for Python code: a member or name of an object. Its description is
    /// filled in later, when the entry is selected.
    /// </summary>
    public class CompletionData : ICompletionData, INotifyPropertyChanged
    {
        public enum CompletionType
        {
            Method,
            Property,
            Field,
            Module,
            Type
        }

        object description;

        /// <param name="text">The name to insert.</param>
        /// <param name="stub">The object expression the name belongs to.</param>
        /// <param name="isInstance">Whether the object is an instance rather than a type or module.</param>
        /// <param name="type">The kind of the name.</param>
        public CompletionData(string text, string stub, bool isInstance, CompletionType type)
        {
            Text = text;
            Stub = stub;
            IsInstance = isInstance;
            Type = type;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Stub { get; }

        public bool IsInstance { get; }

        public CompletionType Type { get; }

        public ImageSource Image => null;

        public string Text { get; }

        /// <summary>The list shows the name followed by "()" for methods.</summary>
        public object Content => Type == CompletionType.Method ? Text + "()" : Text;

        public object Description
        {
            get { return description; }
            set
            {
                description = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Description)));
            }
        }

        public double Priority => 0;

        public void Complete(TextArea textArea, ISegment completionSegment, EventArgs insertionRequestEventArgs)
        {
            textArea.Document.Replace(completionSegment, Text);
        }

        public override string ToString() => Text;
    }
}
