/*
 * Base for the custom selections. It keeps the TextArea and offers CreateSelection, which returns
 * a ConsoleSelection whenever the two positions differ in offset or visual column, and otherwise
 * the shared EmptySelection.
 */
using ICSharpCode.AvalonEdit;
using ICSharpCode.AvalonEdit.Editing;
using System;
using System.Windows;

namespace SpinFire.Controls.ExtendedAvalonEdit
{
    internal abstract class ExtendedSelectionBase : Selection
    {
        protected readonly TextArea EditorTextArea;

        /// <summary>
        /// Static, so one value is shared by every text area. It is null until assigned, and until
        /// then CreateSelection returns null for a collapsed selection.
        /// </summary>
        private static Selection _emptySelection;

        public static Selection EmptySelection
        {
            get { return _emptySelection; }
            set { _emptySelection = value; }
        }

        protected static Selection CreateSelection(TextArea textArea, TextViewPosition stPosition, TextViewPosition endPosition)
        {
            if (textArea == null)
            {
                throw new ArgumentNullException("textArea");
            }
            if (textArea.Document.GetOffset(stPosition.Location) != textArea.Document.GetOffset(endPosition.Location) || stPosition.VisualColumn != endPosition.VisualColumn)
            {
                return new ConsoleSelection(textArea, stPosition, endPosition);
            }
            return ExtendedSelectionBase.EmptySelection;
        }

        protected void EnsureDocumentAssigned()
        {
            // Throws InvalidOperationException with its message taken from the DocumentNotAssigned
            // resource.
            if (this.EditorTextArea.Document == null)
            {
                throw new InvalidOperationException(Application.Current.TryFindResource("DocumentNotAssigned").ToString());
            }
        }

        protected ExtendedSelectionBase(TextArea textArea) : base(textArea)
        {
            EditorTextArea = textArea;
        }
    }
}
