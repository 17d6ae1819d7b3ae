/*
 * Keeps a bindable list of line numbers that matches the editor's line count, and copies the
 * editor's vertical scroll offset onto the line-number view's ScrollViewer. The constructor reads
 * the editor's PART_ScrollViewer from its applied template, which is why the item view model
 * creates this object only inside its OnViewLoaded. The list is rebuilt whenever the document
 * reports a LineCount property change. Scrolling is mirrored only after this view model's own view
 * has loaded and supplied its ScrollViewer. Dispose detaches the document, scroll and focus
 * handlers.
 */
using System;
using System.Linq.Expressions;
using System.Windows.Controls;
using System.Windows.Input;
using Caliburn.Micro;
using ICSharpCode.AvalonEdit;
using SpinFire.Scripting.Views;

namespace SpinFire.Scripting.ViewModels
{
    public class ScriptEditorLineNumbersViewModel : ViewAware, IDisposable
    {
        private const int lineNumberStart = 1;

        private readonly TextEditor textEditor;
        private readonly ScrollViewer textEditorScrollViewer;

        private readonly BindableCollection<int> items;
        public BindableCollection<int> Items => this.items;

        private bool isDisposed;
        private ScrollViewer scrollViewer;

        public ScrollViewer ScrollViewer { get => scrollViewer; private set => scrollViewer = value; }

        public ScriptEditorLineNumbersViewModel(TextEditor textEditor)
        {
            this.textEditor = textEditor;

            // FindName on the template returns a part only after the template has been applied to
            // the editor.
            this.textEditorScrollViewer = (ScrollViewer)this.textEditor.Template.FindName("PART_ScrollViewer", this.textEditor);
            this.items = new BindableCollection<int>();

            UpdateLineNumbers();

            this.textEditor.Document.PropertyChanged += OnTextEditorDocumentPropertyChanged;
            this.textEditorScrollViewer.ScrollChanged += OnTextEditorScrollChanged;
        }

        ~ScriptEditorLineNumbersViewModel()
        {
            Dispose(disposing: false);
        }

        private void UpdateLineNumbers()
        {
            // The list is rebuilt in full rather than adjusted, so each change costs one pass over
            // every line.
            this.items.Clear();

            // At least one number is shown. A three-line document gives 1, 2, 3.
            int lineCount = Math.Max(this.textEditor.Document.LineCount, 1);
            for (int index = 0; index < lineCount; index++)
            {
                this.items.Add(index + lineNumberStart);
            }

            this.NotifyOfPropertyChange(() => Items);
        }

        private void OnTextEditorDocumentPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            // Other document property changes are ignored because only the line count affects the
            // list.
            if (args.PropertyName != nameof(this.textEditor.Document.LineCount))
            {
                return;
            }

            UpdateLineNumbers();
        }

        private void OnTextEditorScrollChanged(object sender, ScrollChangedEventArgs args)
        {
            // Scroll events that arrive before this view loads are dropped.
            if (this.ScrollViewer == null)
            {
                return;
            }

            this.ScrollViewer.ScrollToVerticalOffset(args.VerticalOffset);
        }

        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);

            ScriptEditorLineNumbersView scriptLineNumbersView = view as ScriptEditorLineNumbersView;
            if (scriptLineNumbersView == null)
            {
                return;
            }

            this.ScrollViewer = scriptLineNumbersView.LineNumbersScrollViewer;
            this.ScrollViewer.PreviewGotKeyboardFocus += OnScrollViewerPreviewGotKeyboardFocus;
        }

        private void OnScrollViewerPreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs args)
        {
            // Handling the preview event cancels the focus change, so the line-number list never
            // takes keyboard focus from the editor.
            args.Handled = true;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (this.isDisposed)
            {
                return;
            }

            if (disposing)
            {
                // These two handlers are attached in the constructor, so they are always removed
                // here. The focus handler exists only if the view loaded.
                this.textEditor.Document.PropertyChanged -= OnTextEditorDocumentPropertyChanged;
                this.textEditorScrollViewer.ScrollChanged -= OnTextEditorScrollChanged;

                if (this.ScrollViewer != null)
                {
                    this.ScrollViewer.PreviewGotKeyboardFocus -= OnScrollViewerPreviewGotKeyboardFocus;
                }
            }

            this.isDisposed = true;
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
    }
}
