// Stand-in for ICSharpCode.AvalonEdit (not served by any registry), written from the callers in
// this repository: the text document (text, lines, offsets and locations, edits and the change
// events that selections follow).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;

namespace ICSharpCode.AvalonEdit.Document
{
    /// <summary>A range of the document given by offset and length.</summary>
    public interface ISegment
    {
        int Offset { get; }

        int Length { get; }

        int EndOffset { get; }
    }

    /// <summary>A 1-based line and column.</summary>
    public struct TextLocation : IEquatable<TextLocation>, IComparable<TextLocation>
    {
        public TextLocation(int line, int column)
        {
            Line = line;
            Column = column;
        }

        public int Line { get; }

        public int Column { get; }

        public int CompareTo(TextLocation other)
        {
            return Line != other.Line ? Line.CompareTo(other.Line) : Column.CompareTo(other.Column);
        }

        public bool Equals(TextLocation other)
        {
            return Line == other.Line && Column == other.Column;
        }

        public override bool Equals(object obj)
        {
            return obj is TextLocation other && Equals(other);
        }

        public override int GetHashCode()
        {
            return unchecked(Line * 397 ^ Column);
        }

        public override string ToString()
        {
            return string.Format("(Line {0}, Col {1})", Line, Column);
        }
    }

    /// <summary>One line of the document; EndOffset excludes the line break.</summary>
    public sealed class DocumentLine : ISegment
    {
        internal DocumentLine(int lineNumber, int offset, int length, int delimiterLength)
        {
            LineNumber = lineNumber;
            Offset = offset;
            Length = length;
            DelimiterLength = delimiterLength;
        }

        public int LineNumber { get; }

        public int Offset { get; }

        public int Length { get; }

        public int EndOffset => Offset + Length;

        public int DelimiterLength { get; }
    }

    /// <summary>How an offset at the place of an insertion moves.</summary>
    public enum AnchorMovementType
    {
        Default,
        BeforeInsertion,
        AfterInsertion
    }

    /// <summary>One replacement: RemovalLength characters at Offset became the inserted text.</summary>
    public class DocumentChangeEventArgs : EventArgs
    {
        public DocumentChangeEventArgs(int offset, string removedText, string insertedText)
        {
            Offset = offset;
            RemovedText = removedText ?? string.Empty;
            InsertedText = insertedText ?? string.Empty;
        }

        public int Offset { get; }

        public string RemovedText { get; }

        public string InsertedText { get; }

        public int RemovalLength => RemovedText.Length;

        public int InsertionLength => InsertedText.Length;

        /// <summary>Where an offset before the change lies after it.</summary>
        public int GetNewOffset(int offset, AnchorMovementType movementType = AnchorMovementType.Default)
        {
            if (offset >= Offset && offset <= Offset + RemovalLength)
            {
                if (movementType == AnchorMovementType.BeforeInsertion)
                {
                    return Offset;
                }

                return Offset + InsertionLength;
            }

            if (offset > Offset)
            {
                return offset + InsertionLength - RemovalLength;
            }

            return offset;
        }
    }

    /// <summary>The text with its line table; every edit goes through Replace.</summary>
    public class TextDocument : INotifyPropertyChanged
    {
        private readonly StringBuilder text = new StringBuilder();
        private List<DocumentLine> lines;
        private int updateNesting;

        public TextDocument()
        {
            RebuildLines();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public event EventHandler<DocumentChangeEventArgs> Changing;

        public event EventHandler<DocumentChangeEventArgs> Changed;

        public event EventHandler UpdateFinished;

        public string Text
        {
            get { return text.ToString(); }
            set { Replace(0, text.Length, value ?? string.Empty); }
        }

        public int TextLength => text.Length;

        public int LineCount => lines.Count;

        public IList<DocumentLine> Lines => lines.AsReadOnly();

        public DocumentLine GetLineByNumber(int number)
        {
            if (number < 1 || number > lines.Count)
            {
                throw new ArgumentOutOfRangeException(nameof(number), number, "Value must be between 1 and " + lines.Count);
            }

            return lines[number - 1];
        }

        public DocumentLine GetLineByOffset(int offset)
        {
            CheckOffset(offset);
            int low = 0;
            int high = lines.Count - 1;
            while (low < high)
            {
                int middle = (low + high + 1) / 2;
                if (lines[middle].Offset <= offset)
                {
                    low = middle;
                }
                else
                {
                    high = middle - 1;
                }
            }

            return lines[low];
        }

        /// <summary>The offset of a location; columns past the line end stop at the end.</summary>
        public int GetOffset(TextLocation location)
        {
            return GetOffset(location.Line, location.Column);
        }

        public int GetOffset(int line, int column)
        {
            DocumentLine documentLine = GetLineByNumber(line);
            if (column <= 0)
            {
                return documentLine.Offset;
            }

            return column > documentLine.Length ? documentLine.EndOffset : documentLine.Offset + column - 1;
        }

        public TextLocation GetLocation(int offset)
        {
            DocumentLine line = GetLineByOffset(offset);
            return new TextLocation(line.LineNumber, offset - line.Offset + 1);
        }

        public string GetText(int offset, int length)
        {
            CheckRange(offset, length);
            return text.ToString(offset, length);
        }

        public string GetText(ISegment segment)
        {
            return GetText(segment.Offset, segment.Length);
        }

        public void Insert(int offset, string insertedText)
        {
            Replace(offset, 0, insertedText);
        }

        public void Remove(int offset, int length)
        {
            Replace(offset, length, string.Empty);
        }

        public void Replace(ISegment segment, string newText)
        {
            Replace(segment.Offset, segment.Length, newText);
        }

        /// <summary>Replaces the range, raising Changing before and Changed after the edit.</summary>
        public void Replace(int offset, int length, string newText)
        {
            CheckRange(offset, length);
            newText = newText ?? string.Empty;
            int oldLineCount = lines.Count;

            var args = new DocumentChangeEventArgs(offset, text.ToString(offset, length), newText);
            Changing?.Invoke(this, args);

            text.Remove(offset, length);
            text.Insert(offset, newText);
            RebuildLines();

            Changed?.Invoke(this, args);
            OnPropertyChanged(nameof(Text));
            OnPropertyChanged(nameof(TextLength));
            if (lines.Count != oldLineCount)
            {
                OnPropertyChanged(nameof(LineCount));
            }

            if (updateNesting == 0)
            {
                UpdateFinished?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>Groups edits into one update; UpdateFinished is raised when the outermost group ends.</summary>
        public IDisposable RunUpdate()
        {
            updateNesting++;
            return new UpdateGroup(this);
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private void CheckOffset(int offset)
        {
            if (offset < 0 || offset > text.Length)
            {
                throw new ArgumentOutOfRangeException(nameof(offset), offset, "0 <= offset <= " + text.Length);
            }
        }

        private void CheckRange(int offset, int length)
        {
            CheckOffset(offset);
            if (length < 0 || offset + length > text.Length)
            {
                throw new ArgumentOutOfRangeException(nameof(length), length, "0 <= length, offset(" + offset + ")+length <= " + text.Length);
            }
        }

        /// <summary>Splits the text at \r\n, \n and \r; the last line has no delimiter.</summary>
        private void RebuildLines()
        {
            var newLines = new List<DocumentLine>();
            int lineStart = 0;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c != '\r' && c != '\n')
                {
                    continue;
                }

                int delimiter = c == '\r' && i + 1 < text.Length && text[i + 1] == '\n' ? 2 : 1;
                newLines.Add(new DocumentLine(newLines.Count + 1, lineStart, i - lineStart, delimiter));
                i += delimiter - 1;
                lineStart = i + 1;
            }

            newLines.Add(new DocumentLine(newLines.Count + 1, lineStart, text.Length - lineStart, 0));
            lines = newLines;
        }

        private sealed class UpdateGroup : IDisposable
        {
            private TextDocument document;

            public UpdateGroup(TextDocument document)
            {
                this.document = document;
            }

            public void Dispose()
            {
                if (document == null)
                {
                    return;
                }

                document.updateNesting--;
                if (document.updateNesting == 0)
                {
                    document.UpdateFinished?.Invoke(document, EventArgs.Empty);
                }

                document = null;
            }
        }
    }
}
