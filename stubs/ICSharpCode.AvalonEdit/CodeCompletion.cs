// Stand-in for ICSharpCode.AvalonEdit (not served by any registry), written from the callers in
// this repository: a completion popup under the caret listing completion data; Up/Down choose,
// Enter or Tab insert, Escape or moving the caret out of the typed word closes it.
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;

namespace ICSharpCode.AvalonEdit.CodeCompletion
{
    /// <summary>One entry of a completion list.</summary>
    public interface ICompletionData
    {
        object Content { get; }

        /// <summary>Puts the entry into the text in place of the completion segment.</summary>
        void Complete(TextArea textArea, ISegment completionSegment, EventArgs insertionRequestEventArgs);
    }

    /// <summary>The list of a completion window.</summary>
    public class CompletionList : Control
    {
        private readonly ListBox listBox;

        public CompletionList()
        {
            listBox = new ListBox { ItemsSource = CompletionData, DisplayMemberPath = nameof(ICompletionData.Content), MaxHeight = 300, MinWidth = 150 };
            listBox.MouseDoubleClick += (s, e) => RequestInsertion(e);
            var presenter = new FrameworkElementFactory(typeof(ContentPresenter));
            presenter.SetValue(ContentPresenter.ContentProperty, listBox);
            Template = new ControlTemplate(typeof(CompletionList)) { VisualTree = presenter };
        }

        /// <summary>Raised when the selected entry should be inserted.</summary>
        public event EventHandler InsertionRequested;

        public ObservableCollection<ICompletionData> CompletionData { get; } = new ObservableCollection<ICompletionData>();

        public ICompletionData SelectedItem
        {
            get { return listBox.SelectedItem as ICompletionData; }
            set { listBox.SelectedItem = value; }
        }

        public void RequestInsertion(EventArgs e)
        {
            InsertionRequested?.Invoke(this, e);
        }

        /// <summary>Moves the selection by the given number of entries.</summary>
        internal void MoveSelection(int delta)
        {
            if (CompletionData.Count == 0)
            {
                return;
            }

            int index = Math.Max(0, Math.Min(CompletionData.Count - 1, listBox.SelectedIndex + delta));
            listBox.SelectedIndex = index;
            listBox.ScrollIntoView(listBox.SelectedItem);
        }
    }

    /// <summary>A borderless window under the caret that follows the word being typed at StartOffset..EndOffset.</summary>
    public class CompletionWindowBase : Window
    {
        public CompletionWindowBase(TextArea textArea)
        {
            TextArea = textArea ?? throw new ArgumentNullException(nameof(textArea));
            Owner = Window.GetWindow(textArea);
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            ShowActivated = false;
            ShowInTaskbar = false;
            SizeToContent = SizeToContent.WidthAndHeight;
            StartOffset = EndOffset = textArea.Caret.Offset;

            TextArea.PreviewKeyDown += OnTextAreaPreviewKeyDown;
            TextArea.Caret.PositionChanged += OnCaretPositionChanged;
            TextArea.LostKeyboardFocus += OnTextAreaLostKeyboardFocus;
            TextArea.Document.Changing += OnDocumentChanging;
            Loaded += (s, e) => PlaceUnderCaret();
        }

        public TextArea TextArea { get; }

        public int StartOffset { get; set; }

        public int EndOffset { get; set; }

        /// <summary>Keys the window handles while it is open; the base handles Escape.</summary>
        protected virtual void OnKeyDownInTextArea(KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                e.Handled = true;
                Close();
            }
        }

        private void OnTextAreaPreviewKeyDown(object sender, KeyEventArgs e)
        {
            OnKeyDownInTextArea(e);
        }

        /// <summary>Typing at the end of the word makes the word longer.</summary>
        private void OnDocumentChanging(object sender, DocumentChangeEventArgs e)
        {
            if (e.Offset >= StartOffset && e.Offset <= EndOffset)
            {
                EndOffset += e.InsertionLength - e.RemovalLength;
            }
        }

        private void OnCaretPositionChanged(object sender, EventArgs e)
        {
            int offset = TextArea.Caret.Offset;
            if (offset < StartOffset || offset > EndOffset)
            {
                Close();
            }
        }

        private void OnTextAreaLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (!IsKeyboardFocusWithin)
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (IsVisible && !IsKeyboardFocusWithin && !TextArea.IsKeyboardFocusWithin)
                    {
                        Close();
                    }
                }));
            }
        }

        private void PlaceUnderCaret()
        {
            Rect caret = TextArea.TextView.GetCaretRectangle(TextArea.Caret.Position);
            if (caret.IsEmpty || PresentationSource.FromVisual(TextArea.TextView) == null)
            {
                return;
            }

            Point screen = TextArea.TextView.PointToScreen(caret.BottomLeft);
            Matrix fromDevice = PresentationSource.FromVisual(TextArea.TextView).CompositionTarget.TransformFromDevice;
            Point position = fromDevice.Transform(screen);
            Left = position.X;
            Top = position.Y;
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            TextArea.PreviewKeyDown -= OnTextAreaPreviewKeyDown;
            TextArea.Caret.PositionChanged -= OnCaretPositionChanged;
            TextArea.LostKeyboardFocus -= OnTextAreaLostKeyboardFocus;
            TextArea.Document.Changing -= OnDocumentChanging;
        }
    }

    public class CompletionWindow : CompletionWindowBase
    {
        public CompletionWindow(TextArea textArea)
            : base(textArea)
        {
            CompletionList = new CompletionList();
            Content = CompletionList;
            CompletionList.InsertionRequested += OnInsertionRequested;
        }

        public CompletionList CompletionList { get; }

        /// <summary>Closes the window and lets the selected entry complete the word.</summary>
        private void OnInsertionRequested(object sender, EventArgs e)
        {
            Close();
            ICompletionData item = CompletionList.SelectedItem;
            item?.Complete(TextArea, new SelectionSegment(StartOffset, EndOffset), e);
        }

        protected override void OnKeyDownInTextArea(KeyEventArgs e)
        {
            base.OnKeyDownInTextArea(e);
            if (e.Handled)
            {
                return;
            }

            switch (e.Key)
            {
                case Key.Up:
                    CompletionList.MoveSelection(-1);
                    e.Handled = true;
                    break;
                case Key.Down:
                    CompletionList.MoveSelection(1);
                    e.Handled = true;
                    break;
                case Key.Enter:
                case Key.Tab:
                    if (CompletionList.SelectedItem != null)
                    {
                        e.Handled = true;
                        CompletionList.RequestInsertion(e);
                    }

                    break;
            }
        }
    }
}
