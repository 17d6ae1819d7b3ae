// Stand-in for ICSharpCode.AvalonEdit (not served by any registry), written from the callers in
// this repository: the selection model of a text area (empty or one simple range; derived classes
// such as the console's own selection plug in through the same abstract members).
using System;
using System.Collections.Generic;
using System.Linq;
using ICSharpCode.AvalonEdit.Document;

namespace ICSharpCode.AvalonEdit.Editing
{
    /// <summary>A selected range; StartOffset may lie after EndOffset for a backward selection.</summary>
    public class SelectionSegment : ISegment
    {
        public SelectionSegment(int startOffset, int endOffset)
        {
            StartOffset = Math.Min(startOffset, endOffset);
            EndOffset = Math.Max(startOffset, endOffset);
        }

        public int StartOffset { get; }

        public int EndOffset { get; }

        int ISegment.Offset => StartOffset;

        public int Length => EndOffset - StartOffset;

        public override string ToString()
        {
            return string.Format("[SelectionSegment StartOffset={0}, EndOffset={1}]", StartOffset, EndOffset);
        }
    }

    public abstract class Selection
    {
        internal readonly TextArea textArea;

        protected Selection(TextArea textArea)
        {
            this.textArea = textArea ?? throw new ArgumentNullException(nameof(textArea));
        }

        /// <summary>A simple selection between the offsets, or the empty selection when they are equal.</summary>
        public static Selection Create(TextArea textArea, int startOffset, int endOffset)
        {
            if (textArea == null)
            {
                throw new ArgumentNullException(nameof(textArea));
            }

            if (startOffset == endOffset)
            {
                return textArea.EmptySelection;
            }

            return new SimpleSelection(textArea,
                new TextViewPosition(textArea.Document.GetLocation(startOffset)),
                new TextViewPosition(textArea.Document.GetLocation(endOffset)));
        }

        public abstract TextViewPosition StartPosition { get; }

        public abstract TextViewPosition EndPosition { get; }

        public abstract IEnumerable<SelectionSegment> Segments { get; }

        /// <summary>The smallest segment holding the whole selection; null when empty.</summary>
        public abstract ISegment SurroundingSegment { get; }

        public abstract int Length { get; }

        public virtual bool IsEmpty => Length == 0;

        /// <summary>Whether the caret may stand past the end of a line; this editor keeps it inside.</summary>
        public virtual bool EnableVirtualSpace => false;

        /// <summary>Whether the selection spans more than one line.</summary>
        public virtual bool IsMultiline
        {
            get
            {
                ISegment surrounding = SurroundingSegment;
                if (surrounding == null)
                {
                    return false;
                }

                TextDocument document = textArea.Document;
                return document.GetLineByOffset(surrounding.Offset).LineNumber != document.GetLineByOffset(surrounding.EndOffset).LineNumber;
            }
        }

        public abstract void ReplaceSelectionWithText(string newText);

        /// <summary>The selection after the document changed.</summary>
        public abstract Selection UpdateOnDocumentChange(DocumentChangeEventArgs e);

        public abstract Selection SetEndpoint(TextViewPosition endPosition);

        public abstract Selection StartSelectionOrSetEndpoint(TextViewPosition startPosition, TextViewPosition endPosition);

        /// <summary>The selected text, segments joined by new lines.</summary>
        public virtual string GetText()
        {
            return string.Join(Environment.NewLine, Segments.Select(segment => textArea.Document.GetText(segment)));
        }

        public abstract override bool Equals(object obj);

        public abstract override int GetHashCode();
    }

    internal sealed class EmptySelection : Selection
    {
        public EmptySelection(TextArea textArea)
            : base(textArea)
        {
        }

        public override TextViewPosition StartPosition => new TextViewPosition(0, 0, -1);

        public override TextViewPosition EndPosition => new TextViewPosition(0, 0, -1);

        public override IEnumerable<SelectionSegment> Segments => Enumerable.Empty<SelectionSegment>();

        public override ISegment SurroundingSegment => null;

        public override int Length => 0;

        /// <summary>Inserts at the caret.</summary>
        public override void ReplaceSelectionWithText(string newText)
        {
            if (newText == null)
            {
                throw new ArgumentNullException(nameof(newText));
            }

            textArea.Document.Insert(textArea.Caret.Offset, newText);
        }

        public override Selection UpdateOnDocumentChange(DocumentChangeEventArgs e)
        {
            return this;
        }

        public override Selection SetEndpoint(TextViewPosition endPosition)
        {
            throw new NotSupportedException();
        }

        public override Selection StartSelectionOrSetEndpoint(TextViewPosition startPosition, TextViewPosition endPosition)
        {
            TextDocument document = textArea.Document;
            return Create(textArea, document.GetOffset(startPosition.Location), document.GetOffset(endPosition.Location));
        }

        public override string GetText()
        {
            return string.Empty;
        }

        public override bool Equals(object obj)
        {
            return ReferenceEquals(this, obj);
        }

        public override int GetHashCode()
        {
            return textArea.GetHashCode();
        }
    }

    /// <summary>One continuous range from StartPosition to EndPosition.</summary>
    internal sealed class SimpleSelection : Selection
    {
        private readonly TextViewPosition start;
        private readonly TextViewPosition end;
        private readonly int startOffset;
        private readonly int endOffset;

        public SimpleSelection(TextArea textArea, TextViewPosition start, TextViewPosition end)
            : base(textArea)
        {
            this.start = start;
            this.end = end;
            startOffset = textArea.Document.GetOffset(start.Location);
            endOffset = textArea.Document.GetOffset(end.Location);
        }

        public override TextViewPosition StartPosition => start;

        public override TextViewPosition EndPosition => end;

        public override IEnumerable<SelectionSegment> Segments
        {
            get { yield return new SelectionSegment(startOffset, endOffset); }
        }

        public override ISegment SurroundingSegment => new SelectionSegment(startOffset, endOffset);

        public override int Length => Math.Abs(endOffset - startOffset);

        /// <summary>Replaces the range in one update; the caret ends after the new text and the selection clears.</summary>
        public override void ReplaceSelectionWithText(string newText)
        {
            if (newText == null)
            {
                throw new ArgumentNullException(nameof(newText));
            }

            using (textArea.Document.RunUpdate())
            {
                ISegment segment = SurroundingSegment;
                textArea.Caret.Offset = segment.EndOffset;
                textArea.Document.Replace(segment, newText);
                textArea.ClearSelection();
            }
        }

        public override Selection UpdateOnDocumentChange(DocumentChangeEventArgs e)
        {
            int newStart = e.GetNewOffset(startOffset, AnchorMovementType.Default);
            int newEnd = e.GetNewOffset(endOffset, AnchorMovementType.Default);
            return Create(textArea, newStart, newEnd);
        }

        public override Selection SetEndpoint(TextViewPosition endPosition)
        {
            return new SimpleSelection(textArea, start, endPosition);
        }

        public override Selection StartSelectionOrSetEndpoint(TextViewPosition startPosition, TextViewPosition endPosition)
        {
            return SetEndpoint(endPosition);
        }

        public override bool Equals(object obj)
        {
            return obj is SimpleSelection other && other.textArea == textArea && other.start.Equals(start) && other.end.Equals(end);
        }

        public override int GetHashCode()
        {
            return unchecked(startOffset * 27811 + endOffset + textArea.GetHashCode());
        }
    }
}
