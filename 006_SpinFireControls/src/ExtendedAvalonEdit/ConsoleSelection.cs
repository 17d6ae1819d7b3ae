/*
 * Text selection for an AvalonEdit TextArea that keeps both end positions plus their document
 * offsets; the constructor computes the offsets once and they never change. Segments cuts the span
 * into one segment per line, in top-to-bottom order whichever way it was dragged. GetText joins
 * those segments with line breaks and drops a leading "... " from each. Edits to the document and
 * new endpoints produce a new object through ExtendedSelectionBase.CreateSelection, which falls
 * back to the shared EmptySelection when both ends coincide. ReplaceSelectionWithText makes its
 * edits inside one document update block.
 */
using ICSharpCode.AvalonEdit;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;

namespace SpinFire.Controls.ExtendedAvalonEdit
{
    internal sealed class ConsoleSelection : ExtendedSelectionBase
    {
        /// <summary>
        /// The positions also keep the visual column; the offsets below come from line and column
        /// only.
        /// </summary>
        private readonly TextViewPosition _startPosition;
        private readonly TextViewPosition _endPosition;
        private readonly int _startOffset;
        private readonly int _endOffset;

        public override IEnumerable<SelectionSegment> Segments
        {
            get
            {
                var segments = new List<SelectionSegment>();
                var lines = base.EditorTextArea.Document.Lines.ToArray();
                DocumentLine item2;
                // Line numbers are 1-based while the array is 0-based, hence the -1 on each index.
                // A span that stays on one line becomes a single segment.
                if (_startPosition.Line == _endPosition.Line)
                {
                    segments.Add(new SelectionSegment(_startOffset, _endOffset));
                }
                else if (_startOffset <= _endOffset)
                {
                    DocumentLine documentLine = lines[this._startPosition.Line - 1];
                    segments.Add(new SelectionSegment(_startOffset, documentLine.EndOffset));
                    for (int i = this._startPosition.Line; i < this._endPosition.Line - 1; i++)
                    {
                        DocumentLine documentLine2 = lines[i];
                        segments.Add(new SelectionSegment(j.bpc(this.EditorTextArea, documentLine2), documentLine2.EndOffset));
                    }
                    item2 = lines[_endPosition.Line - 1];
                    segments.Add(new SelectionSegment(j.bpc(this.EditorTextArea, item2), _endOffset));
                }
                else
                {
                    // Backward selection, with the end before the start: this mirrors the forward
                    // case with the ends swapped, so the segments still come out in document
                    // order.
                    DocumentLine documentLine3 = lines[this._endPosition.Line - 1];
                    segments.Add(new SelectionSegment(this._endOffset, documentLine3.EndOffset));
                    for (int i = this._endPosition.Line; i < this._startPosition.Line - 1; i++)
                    {
                        DocumentLine documentLine4 = lines[i];
                        segments.Add(new SelectionSegment(j.bpc(this.EditorTextArea, documentLine4), documentLine4.EndOffset));
                    }
                    DocumentLine documentLine5 = lines[this._startPosition.Line - 1];
                    segments.Add(new SelectionSegment(j.bpc(this.EditorTextArea, documentLine5), this._startOffset));
                }
                return segments;
            }
        }

        public override ISegment SurroundingSegment
        {
            get
            {
                // Spans the offsets in stored order, which is reversed for a backward selection.
                return new SelectionSegment(this._startOffset, this._endOffset);
            }
        }

        public override TextViewPosition StartPosition
        {
            get
            {
                return this._startPosition;
            }
        }

        public override TextViewPosition EndPosition
        {
            get
            {
                return this._endPosition;
            }
        }

        public override bool IsEmpty
        {
            get
            {
                // An equal offset alone is not enough: a zero-width span whose ends sit at
                // different visual columns still counts as non-empty.
                return this._startOffset == this._endOffset && _startPosition.VisualColumn == this._endPosition.VisualColumn;
            }
        }

        public override int Length
        {
            get
            {
                // The absolute value gives backward selections a positive length; it counts
                // everything in the span, line breaks included.
                return Math.Abs(this._endOffset - this._startOffset);
            }
        }

        public override void ReplaceSelectionWithText(string newText)
        {
            // Null text throws ArgumentNullException; all edits run inside one RunUpdate block.
            if (newText == null)
            {
                throw new ArgumentNullException("newText");
            }
            using (base.EditorTextArea.Document.RunUpdate())
            {
                ISegment[] deletableSegments = j.GetDeletableSegments(EditorTextArea, this.SurroundingSegment);
                // Walks backward so that removing a later segment cannot shift the offsets of
                // earlier segments still to be handled. Only the segment at the highest index
                // receives newText; every other one is removed.
                for (int i = deletableSegments.Length - 1; i >= 0; i--)
                {
                    if (i == deletableSegments.Length - 1)
                    {
                        // When that segment covers the whole surrounding span, newText is first
                        // passed through the helper together with both positions.
                        if (deletableSegments[i].Offset == this.SurroundingSegment.Offset && deletableSegments[i].Length == this.SurroundingSegment.Length)
                        {
                            newText = j.bpi(EditorTextArea, newText, _startPosition, _endPosition);
                        }
                        if (string.IsNullOrEmpty(newText))
                        {
                            // With nothing to insert, the caret goes to the earlier of the two
                            // positions; otherwise it is placed at the segment's end before the
                            // replace.
                            base.EditorTextArea.Caret.Position = (this._startPosition.CompareTo(this._endPosition) > 0) ? this._endPosition : this._startPosition;
                        }
                        else
                        {
                            base.EditorTextArea.Caret.Offset = deletableSegments[i].EndOffset;
                        }
                        base.EditorTextArea.Document.Replace(deletableSegments[i], newText);
                    }
                    else
                    {
                        base.EditorTextArea.Document.Remove(deletableSegments[i]);
                    }
                }
                // With no deletable segments, the selection is left in place.
                if (deletableSegments.Length == 0)
                {
                    return;
                }
                base.EditorTextArea.ClearSelection();
            }
        }

        public override Selection UpdateOnDocumentChange(DocumentChangeEventArgs e)
        {
            // A null change throws. The earlier offset is mapped with Default movement and the
            // later one with BeforeInsertion, so text typed at the far end is not pulled into the
            // selection, and Math.Max keeps the later end from passing the earlier one. Visual
            // columns carry over unchanged, and the result becomes EmptySelection when both ends
            // meet.
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }
            int newOffset;
            int newEndOffset;
            if (this._startOffset <= this._endOffset)
            {
                newOffset = e.GetNewOffset(_startOffset, AnchorMovementType.Default);
                newEndOffset = Math.Max(newOffset, e.GetNewOffset(_endOffset, AnchorMovementType.BeforeInsertion));
            }
            else
            {
                newEndOffset = e.GetNewOffset(_endOffset, AnchorMovementType.Default);
                newOffset = Math.Max(newEndOffset, e.GetNewOffset(_startOffset, AnchorMovementType.BeforeInsertion));
            }
            return ExtendedSelectionBase.CreateSelection(base.EditorTextArea, new TextViewPosition(base.EditorTextArea.Document.GetLocation(newOffset), _startPosition.VisualColumn), new TextViewPosition(base.EditorTextArea.Document.GetLocation(newEndOffset), this._endPosition.VisualColumn));
        }

        /// <summary>
        /// Keeps the start and builds a new selection ending at the given position.
        /// </summary>
        public override Selection SetEndpoint(TextViewPosition endPosition)
        {
            return ExtendedSelectionBase.CreateSelection(base.EditorTextArea, this._startPosition, endPosition);
        }

        /// <summary>
        /// Throws InvalidOperationException when the text area has no document. The startPosition
        /// argument is not used; the existing start is kept.
        /// </summary>
        public override Selection StartSelectionOrSetEndpoint(TextViewPosition startPosition, TextViewPosition endPosition)
        {
            this.EnsureDocumentAssigned();
            return ExtendedSelectionBase.CreateSelection(base.EditorTextArea, this._startPosition, endPosition);
        }

        public override string GetText()
        {
            TextDocument document = base.EditorTextArea.Document;
            StringBuilder stringBuilder = null;
            string text = null;
            // Each segment's text is held back one step and appended only when another segment
            // follows, so line breaks fall only between segments. Example: "a", "... b", "c"
            // yields a, b and c on three lines; a single segment is returned as is, and no
            // segments give an empty string.
            foreach (SelectionSegment selectionSegment in Segments)
            {
                if (text != null)
                {
                    if (stringBuilder == null)
                    {
                        stringBuilder = new StringBuilder(text);
                    }
                    else
                    {
                        stringBuilder.AppendLine().Append(text);
                    }
                }
                text = document.GetText(selectionSegment);
                // Only one leading "... " is dropped per segment.
                if (text.StartsWith("... "))
                {
                    text = text.Substring("... ".Length);
                }
            }
            if (stringBuilder != null)
            {
                if (text != null)
                {
                    stringBuilder.AppendLine().Append(text);
                }
                return stringBuilder.ToString();
            }
            return text ?? string.Empty;
        }

        public override int GetHashCode()
        {
            // Built from the same offsets and text area that Equals compares, so equal selections
            // hash alike.
            return this._startOffset * 31 + this._endOffset + base.EditorTextArea.GetHashCode();
        }

        public override bool Equals(object b)
        {
            // Equal only to another ConsoleSelection with identical positions and offsets and the
            // same TextArea instance.
            if (b is ConsoleSelection consoleSelection && this._startPosition.Equals(consoleSelection._startPosition) && this._endPosition.Equals(consoleSelection._endPosition) && this._startOffset == consoleSelection._startOffset && this._endOffset == consoleSelection._endOffset && base.EditorTextArea == consoleSelection.EditorTextArea)
            {
                return true;
            }
            return false;
        }

        public override string ToString()
        {
            // The labels come from application resources; TryFindResource gives null for a missing
            // key, which string.Format prints as empty text.
            return string.Format("[{0} {1}={2} {3}={4}]", new object[]
            {
                "SFConsoleSelection",
                Application.Current.TryFindResource("Start"),
                _startPosition,
                Application.Current.TryFindResource("End"),
                _endPosition
            });
        }

        public ConsoleSelection(TextArea textArea, TextViewPosition startPosition, TextViewPosition endPosition) : base(textArea)
        {
            this._startPosition = startPosition;
            this._endPosition = endPosition;
            // The text area must already have a document, since both offsets are read from it
            // here.
            _startOffset = textArea.Document.GetOffset(startPosition.Location);
            _endOffset = textArea.Document.GetOffset(endPosition.Location);
        }
    }
}
