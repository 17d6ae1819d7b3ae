// Stand-in for ICSharpCode.AvalonEdit (not served by any registry), written from the callers in
// this repository: draws the document's lines (plain text, no highlighting), the selection and the
// caret, and maps between points, positions and visual columns.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;

namespace ICSharpCode.AvalonEdit.Rendering
{
    public class TextView : FrameworkElement
    {
        private readonly TextArea textArea;

        internal TextView(TextArea textArea)
        {
            this.textArea = textArea;
        }

        public TextDocument Document => textArea.Document;

        private double LineHeight => Math.Ceiling(textArea.FontSize * textArea.FontFamily.LineSpacing);

        /// <summary>The visual line of a document line; visual columns are 0-based character columns.</summary>
        public VisualLine GetOrConstructVisualLine(DocumentLine documentLine)
        {
            if (documentLine == null)
            {
                throw new ArgumentNullException(nameof(documentLine));
            }

            return new VisualLine(documentLine);
        }

        internal void Redraw()
        {
            InvalidateMeasure();
            InvalidateVisual();
        }

        private FormattedText Format(string text)
        {
            var typeface = new Typeface(textArea.FontFamily, textArea.FontStyle, textArea.FontWeight, textArea.FontStretch);
            return new FormattedText(text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, typeface, textArea.FontSize,
                textArea.Foreground ?? Brushes.Black, VisualTreeHelper.GetDpi(this).PixelsPerDip);
        }

        private string LineText(DocumentLine line)
        {
            return Document.GetText(line.Offset, line.Length);
        }

        /// <summary>The x coordinate of a 0-based column of the line.</summary>
        private double ColumnX(DocumentLine line, int column)
        {
            string text = LineText(line);
            column = Math.Max(0, Math.Min(column, text.Length));
            return column == 0 ? 0 : Format(text.Substring(0, column)).WidthIncludingTrailingWhitespace;
        }

        internal Rect GetCaretRectangle(TextViewPosition position)
        {
            if (Document == null || position.Line < 1 || position.Line > Document.LineCount)
            {
                return Rect.Empty;
            }

            DocumentLine line = Document.GetLineByNumber(position.Line);
            return new Rect(ColumnX(line, position.Column - 1), (position.Line - 1) * LineHeight, 1, LineHeight);
        }

        /// <summary>The position nearest to the point, or null without a document.</summary>
        public TextViewPosition? GetPosition(Point point)
        {
            if (Document == null)
            {
                return null;
            }

            int lineNumber = Math.Max(1, Math.Min(Document.LineCount, (int)(point.Y / LineHeight) + 1));
            DocumentLine line = Document.GetLineByNumber(lineNumber);
            int column = 0;
            while (column < line.Length && (ColumnX(line, column) + ColumnX(line, column + 1)) / 2 < point.X)
            {
                column++;
            }

            return new TextViewPosition(lineNumber, column + 1, column);
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            if (Document == null)
            {
                return new Size();
            }

            double width = 0;
            foreach (DocumentLine line in Document.Lines)
            {
                width = Math.Max(width, Format(LineText(line)).WidthIncludingTrailingWhitespace);
            }

            return new Size(width + 2, Document.LineCount * LineHeight);
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            drawingContext.DrawRectangle(Brushes.Transparent, null, new Rect(RenderSize));
            if (Document == null)
            {
                return;
            }

            double lineHeight = LineHeight;
            foreach (SelectionSegment segment in textArea.Selection.Segments)
            {
                DrawSelection(drawingContext, segment, lineHeight);
            }

            foreach (DocumentLine line in Document.Lines)
            {
                drawingContext.DrawText(Format(LineText(line)), new Point(0, (line.LineNumber - 1) * lineHeight));
            }

            if (textArea.IsKeyboardFocused)
            {
                Rect caret = GetCaretRectangle(textArea.Caret.Position);
                if (!caret.IsEmpty)
                {
                    drawingContext.DrawRectangle(textArea.Foreground ?? Brushes.Black, null, caret);
                }
            }
        }

        private void DrawSelection(DrawingContext drawingContext, SelectionSegment segment, double lineHeight)
        {
            Brush brush = SystemColors.HighlightBrush.Clone();
            brush.Opacity = 0.4;
            DocumentLine first = Document.GetLineByOffset(segment.StartOffset);
            DocumentLine last = Document.GetLineByOffset(segment.EndOffset);
            for (int number = first.LineNumber; number <= last.LineNumber; number++)
            {
                DocumentLine line = Document.GetLineByNumber(number);
                int start = Math.Max(segment.StartOffset, line.Offset) - line.Offset;
                int end = Math.Min(segment.EndOffset, line.EndOffset) - line.Offset;
                double left = ColumnX(line, start);
                double right = ColumnX(line, end) + (number < last.LineNumber ? 4 : 0);
                drawingContext.DrawRectangle(brush, null, new Rect(left, (number - 1) * lineHeight, Math.Max(0, right - left), lineHeight));
            }
        }
    }

    /// <summary>One document line as shown; here every character is one visual column.</summary>
    public class VisualLine
    {
        internal VisualLine(DocumentLine documentLine)
        {
            FirstDocumentLine = documentLine;
        }

        public DocumentLine FirstDocumentLine { get; }

        public int VisualLength => FirstDocumentLine.Length;

        /// <summary>The next caret column in the direction, or -1 when there is none on this line.</summary>
        public int GetNextCaretPosition(int visualColumn, LogicalDirection direction, CaretPositioningMode mode, bool allowVirtualSpace)
        {
            if (direction == LogicalDirection.Forward)
            {
                int next = Math.Max(0, visualColumn + 1);
                return next <= VisualLength || allowVirtualSpace ? next : -1;
            }

            int previous = Math.Min(visualColumn, allowVirtualSpace ? visualColumn : VisualLength + 1) - 1;
            return previous >= 0 ? previous : -1;
        }

        /// <summary>The position of a visual column; columns past the end stand at the end of the line.</summary>
        public TextViewPosition GetTextViewPosition(int visualColumn)
        {
            int column = Math.Max(0, Math.Min(visualColumn, VisualLength));
            return new TextViewPosition(FirstDocumentLine.LineNumber, column + 1, visualColumn);
        }
    }
}
