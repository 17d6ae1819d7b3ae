// Stand-in for ICSharpCode.AvalonEdit (not served by any registry), written from the callers in
// this repository: the editor control (a scroll viewer named PART_ScrollViewer around the text
// area), its text, file load and save, modified flag, clipboard commands and highlighting.
using System;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;
using ICSharpCode.AvalonEdit.Highlighting;

[assembly: XmlnsDefinition("http://icsharpcode.net/sharpdevelop/avalonedit", "ICSharpCode.AvalonEdit")]
[assembly: XmlnsPrefix("http://icsharpcode.net/sharpdevelop/avalonedit", "avalonedit")]

namespace ICSharpCode.AvalonEdit
{
    public class TextEditor : Control
    {
        /// <summary>True once the document changed after the last load or save.</summary>
        public static readonly DependencyProperty IsModifiedProperty =
            DependencyProperty.Register(nameof(IsModified), typeof(bool), typeof(TextEditor), new FrameworkPropertyMetadata(false));

        public static readonly DependencyProperty SyntaxHighlightingProperty =
            DependencyProperty.Register(nameof(SyntaxHighlighting), typeof(IHighlightingDefinition), typeof(TextEditor));

        private Encoding encoding;
        private TextDocument hookedDocument;

        public TextEditor()
        {
            Focusable = false;
            IsTabStop = false;
            Background = Brushes.White;
            FontFamily = new FontFamily("Consolas");
            FontSize = 13;
            TextArea = new TextArea();

            var scrollViewer = new FrameworkElementFactory(typeof(ScrollViewer), "PART_ScrollViewer");
            scrollViewer.SetValue(ScrollViewer.HorizontalScrollBarVisibilityProperty, ScrollBarVisibility.Auto);
            scrollViewer.SetValue(ScrollViewer.VerticalScrollBarVisibilityProperty, ScrollBarVisibility.Auto);
            scrollViewer.SetBinding(ScrollViewer.BackgroundProperty, new Binding(nameof(Background)) { RelativeSource = RelativeSource.TemplatedParent });
            scrollViewer.SetBinding(ContentControl.ContentProperty, new Binding(nameof(TextArea)) { RelativeSource = RelativeSource.TemplatedParent });
            Template = new ControlTemplate(typeof(TextEditor)) { VisualTree = scrollViewer };

            HookDocument();
            TextArea.DocumentChanged += (s, e) => HookDocument();
        }

        public TextArea TextArea { get; }

        public TextDocument Document
        {
            get { return TextArea.Document; }
            set { TextArea.Document = value; }
        }

        /// <summary>The whole text; setting it puts the caret at the start.</summary>
        public string Text
        {
            get { return Document?.Text ?? string.Empty; }
            set
            {
                Document.Text = value ?? string.Empty;
                CaretOffset = 0;
            }
        }

        public int CaretOffset
        {
            get { return TextArea.Caret.Offset; }
            set { TextArea.Caret.Offset = value; }
        }

        public bool IsModified
        {
            get { return (bool)GetValue(IsModifiedProperty); }
            set { SetValue(IsModifiedProperty, value); }
        }

        public IHighlightingDefinition SyntaxHighlighting
        {
            get { return (IHighlightingDefinition)GetValue(SyntaxHighlightingProperty); }
            set { SetValue(SyntaxHighlightingProperty, value); }
        }

        /// <summary>Follows edits of the current document only.</summary>
        private void HookDocument()
        {
            if (hookedDocument != null)
            {
                hookedDocument.Changed -= OnDocumentChanged;
            }

            hookedDocument = TextArea.Document;
            if (hookedDocument != null)
            {
                hookedDocument.Changed += OnDocumentChanged;
            }
        }

        private void OnDocumentChanged(object sender, DocumentChangeEventArgs e)
        {
            IsModified = true;
        }

        /// <summary>Reads the file (encoding from its byte order mark, else UTF-8) and clears the modified flag.</summary>
        public void Load(string fileName)
        {
            using (var reader = new StreamReader(fileName, new UTF8Encoding(false), true))
            {
                Text = reader.ReadToEnd();
                encoding = reader.CurrentEncoding;
            }

            IsModified = false;
        }

        /// <summary>Writes the text with the encoding it was loaded with and clears the modified flag.</summary>
        public void Save(string fileName)
        {
            File.WriteAllText(fileName, Text, encoding ?? new UTF8Encoding(false));
            IsModified = false;
        }

        public void Copy()
        {
            TextArea.Copy();
        }

        public void Cut()
        {
            TextArea.Cut();
        }

        public void Paste()
        {
            TextArea.Paste();
        }

        protected override void OnGotKeyboardFocus(System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            if (e.NewFocus == this)
            {
                TextArea.Focus();
            }
        }
    }
}
