// Stand-in for ICSharpCode.AvalonEdit (not served by any registry), written from the callers in
// this repository: the editing surface (document, caret, selection, typed text with the
// TextEntering event, the basic editing and caret keys, mouse selection and the clipboard).
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Rendering;

namespace ICSharpCode.AvalonEdit.Editing
{
    /// <summary>How far a caret step goes.</summary>
    public enum CaretPositioningMode
    {
        /// <summary>One character.</summary>
        Normal
    }

    public class TextArea : Control
    {
        private TextDocument document;
        private Selection selection;

        public TextArea()
        {
            Focusable = true;
            FocusVisualStyle = null;
            Cursor = Cursors.IBeam;
            EmptySelection = new EmptySelection(this);
            selection = EmptySelection;
            TextView = new TextView(this);
            Caret = new Caret(this);

            var presenter = new FrameworkElementFactory(typeof(ContentPresenter));
            presenter.SetBinding(ContentPresenter.ContentProperty, new Binding(nameof(TextView)) { RelativeSource = RelativeSource.TemplatedParent });
            Template = new ControlTemplate(typeof(TextArea)) { VisualTree = presenter };

            Document = new TextDocument();
        }

        /// <summary>Raised before typed text is inserted; handling it stops the insertion.</summary>
        public event TextCompositionEventHandler TextEntering;

        /// <summary>Raised after typed text was inserted.</summary>
        public event TextCompositionEventHandler TextEntered;

        public event EventHandler DocumentChanged;

        public event EventHandler SelectionChanged;

        internal Selection EmptySelection { get; }

        public TextView TextView { get; }

        public Caret Caret { get; }

        public TextDocument Document
        {
            get { return document; }
            set
            {
                if (document == value)
                {
                    return;
                }

                if (document != null)
                {
                    document.Changing -= OnDocumentChanging;
                    document.Changed -= OnDocumentChanged;
                }

                document = value;
                if (document != null)
                {
                    document.Changing += OnDocumentChanging;
                    document.Changed += OnDocumentChanged;
                }

                selection = EmptySelection;
                Caret.Offset = 0;
                TextView.Redraw();
                DocumentChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>The current selection; null sets the empty selection.</summary>
        public Selection Selection
        {
            get { return selection; }
            set
            {
                value = value ?? EmptySelection;
                if (value.textArea != this)
                {
                    throw new ArgumentException("Cannot use a Selection instance that belongs to another text area.");
                }

                if (!Equals(selection, value))
                {
                    selection = value;
                    SelectionChanged?.Invoke(this, EventArgs.Empty);
                    TextView.Redraw();
                }
            }
        }

        public void ClearSelection()
        {
            Selection = EmptySelection;
        }

        private void OnDocumentChanging(object sender, DocumentChangeEventArgs e)
        {
            Caret.OnDocumentChanging();
        }

        private void OnDocumentChanged(object sender, DocumentChangeEventArgs e)
        {
            Caret.OnDocumentChanged(e);
            Selection = selection.UpdateOnDocumentChange(e);
            TextView.Redraw();
        }

        /// <summary>Replaces the selection (or inserts at the caret) and clears the selection.</summary>
        internal void ReplaceSelectionWithText(string newText)
        {
            selection.ReplaceSelectionWithText(newText);
            if (!selection.IsEmpty)
            {
                ClearSelection();
            }
        }

        protected override void OnTextInput(TextCompositionEventArgs e)
        {
            base.OnTextInput(e);
            if (e.Handled || string.IsNullOrEmpty(e.Text) || e.Text == "\x1b" || (char.IsControl(e.Text[0]) && e.Text != "\t"))
            {
                return;
            }

            TextEntering?.Invoke(this, e);
            if (e.Handled)
            {
                return;
            }

            ReplaceSelectionWithText(e.Text);
            Caret.BringCaretToView();
            TextEntered?.Invoke(this, e);
            e.Handled = true;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Handled || document == null)
            {
                return;
            }

            bool shift = (Keyboard.Modifiers & ModifierKeys.Shift) != 0;
            bool control = (Keyboard.Modifiers & ModifierKeys.Control) != 0;
            e.Handled = true;
            switch (e.Key)
            {
                case Key.Enter:
                    ReplaceSelectionWithText(Environment.NewLine);
                    break;
                case Key.Tab:
                    ReplaceSelectionWithText("\t");
                    break;
                case Key.Back:
                    DeleteFromCaret(LogicalDirection.Backward);
                    break;
                case Key.Delete:
                    DeleteFromCaret(LogicalDirection.Forward);
                    break;
                case Key.Left:
                    MoveCaret(Math.Max(0, Caret.Offset - 1), shift);
                    break;
                case Key.Right:
                    MoveCaret(Math.Min(document.TextLength, Caret.Offset + 1), shift);
                    break;
                case Key.Up:
                case Key.Down:
                    int line = Caret.Line + (e.Key == Key.Up ? -1 : 1);
                    if (line >= 1 && line <= document.LineCount)
                    {
                        MoveCaret(document.GetOffset(line, Caret.Column), shift);
                    }

                    break;
                case Key.Home:
                    MoveCaret(control ? 0 : document.GetLineByNumber(Caret.Line).Offset, shift);
                    break;
                case Key.End:
                    MoveCaret(control ? document.TextLength : document.GetLineByNumber(Caret.Line).EndOffset, shift);
                    break;
                case Key.A when control:
                    Selection = Selection.Create(this, 0, document.TextLength);
                    Caret.Offset = document.TextLength;
                    break;
                case Key.C when control:
                    Copy();
                    break;
                case Key.X when control:
                    Cut();
                    break;
                case Key.V when control:
                    Paste();
                    break;
                default:
                    e.Handled = false;
                    return;
            }

            Caret.BringCaretToView();
        }

        /// <summary>Deletes the selection, or else the character before (Backward) or after (Forward) the caret.</summary>
        private void DeleteFromCaret(LogicalDirection direction)
        {
            if (!selection.IsEmpty)
            {
                ReplaceSelectionWithText(string.Empty);
                return;
            }

            int offset = Caret.Offset;
            if (direction == LogicalDirection.Backward && offset > 0)
            {
                DocumentLine line = document.GetLineByOffset(offset);
                int length = offset == line.Offset && line.LineNumber > 1 ? document.GetLineByNumber(line.LineNumber - 1).DelimiterLength : 1;
                document.Remove(offset - length, length);
            }
            else if (direction == LogicalDirection.Forward && offset < document.TextLength)
            {
                DocumentLine line = document.GetLineByOffset(offset);
                int length = offset == line.EndOffset ? line.DelimiterLength : 1;
                document.Remove(offset, length);
            }
        }

        /// <summary>Moves the caret; with extend the selection grows from where it started.</summary>
        private void MoveCaret(int offset, bool extend)
        {
            TextViewPosition oldPosition = Caret.Position;
            Caret.Offset = offset;
            if (extend)
            {
                Selection = selection.StartSelectionOrSetEndpoint(oldPosition, Caret.Position);
            }
            else
            {
                ClearSelection();
            }
        }

        internal void Copy()
        {
            if (!selection.IsEmpty)
            {
                Clipboard.SetText(selection.GetText());
            }
        }

        internal void Cut()
        {
            if (!selection.IsEmpty)
            {
                Clipboard.SetText(selection.GetText());
                ReplaceSelectionWithText(string.Empty);
            }
        }

        internal void Paste()
        {
            if (Clipboard.ContainsText())
            {
                ReplaceSelectionWithText(Clipboard.GetText());
                Caret.BringCaretToView();
            }
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            Focus();
            TextViewPosition? position = TextView.GetPosition(e.GetPosition(TextView));
            if (position != null)
            {
                MoveCaretTo(position.Value, (Keyboard.Modifiers & ModifierKeys.Shift) != 0);
            }

            CaptureMouse();
            e.Handled = true;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (IsMouseCaptured && e.LeftButton == MouseButtonState.Pressed)
            {
                TextViewPosition? position = TextView.GetPosition(e.GetPosition(TextView));
                if (position != null)
                {
                    MoveCaretTo(position.Value, true);
                }
            }
        }

        private void MoveCaretTo(TextViewPosition position, bool extend)
        {
            TextViewPosition oldPosition = Caret.Position;
            Caret.Position = position;
            Selection = extend ? selection.StartSelectionOrSetEndpoint(oldPosition, Caret.Position) : EmptySelection;
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            ReleaseMouseCapture();
        }

        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            TextView.Redraw();
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
            TextView.Redraw();
        }
    }

    /// <summary>The caret of a text area; it follows edits made elsewhere in the document.</summary>
    public sealed class Caret
    {
        private readonly TextArea textArea;
        private TextViewPosition position = new TextViewPosition(1, 1, 0);
        private int offsetBeforeChange;

        internal Caret(TextArea textArea)
        {
            this.textArea = textArea;
        }

        public event EventHandler PositionChanged;

        /// <summary>The caret position, kept inside the document.</summary>
        public TextViewPosition Position
        {
            get { return position; }
            set
            {
                TextDocument document = textArea.Document;
                if (document != null)
                {
                    int line = Math.Max(1, Math.Min(value.Line, document.LineCount));
                    DocumentLine documentLine = document.GetLineByNumber(line);
                    int column = Math.Max(1, Math.Min(value.Column, documentLine.Length + 1));
                    value = new TextViewPosition(line, column, column - 1);
                }

                if (position != value)
                {
                    position = value;
                    PositionChanged?.Invoke(this, EventArgs.Empty);
                    textArea.TextView.Redraw();
                }
            }
        }

        public int Line => position.Line;

        public int Column => position.Column;

        public int Offset
        {
            get { return textArea.Document == null ? 0 : textArea.Document.GetOffset(position.Location); }
            set
            {
                TextDocument document = textArea.Document;
                if (document != null)
                {
                    Position = new TextViewPosition(document.GetLocation(Math.Max(0, Math.Min(value, document.TextLength))));
                }
            }
        }

        internal void OnDocumentChanging()
        {
            offsetBeforeChange = Offset;
        }

        internal void OnDocumentChanged(DocumentChangeEventArgs e)
        {
            Offset = e.GetNewOffset(offsetBeforeChange, AnchorMovementType.Default);
        }

        /// <summary>Scrolls the caret into view.</summary>
        public void BringCaretToView()
        {
            Rect rectangle = textArea.TextView.GetCaretRectangle(position);
            if (!rectangle.IsEmpty)
            {
                textArea.TextView.BringIntoView(rectangle);
            }
        }
    }
}
