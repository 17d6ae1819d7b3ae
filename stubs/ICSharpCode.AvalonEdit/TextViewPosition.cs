// Stand-in for ICSharpCode.AvalonEdit (not served by any registry), written from the callers in
// this repository: a caret or selection position (document location plus visual column).
using System;
using ICSharpCode.AvalonEdit.Document;

namespace ICSharpCode.AvalonEdit
{
    public struct TextViewPosition : IEquatable<TextViewPosition>, IComparable<TextViewPosition>
    {
        public TextViewPosition(int line, int column, int visualColumn)
        {
            Line = line;
            Column = column;
            VisualColumn = visualColumn;
        }

        public TextViewPosition(TextLocation location)
            : this(location.Line, location.Column, -1)
        {
        }

        public int Line { get; set; }

        public int Column { get; set; }

        /// <summary>The column on screen; -1 when not yet known.</summary>
        public int VisualColumn { get; set; }

        public TextLocation Location
        {
            get { return new TextLocation(Line, Column); }
            set
            {
                Line = value.Line;
                Column = value.Column;
            }
        }

        /// <summary>Orders by location, then by visual column when both are known.</summary>
        public int CompareTo(TextViewPosition other)
        {
            int result = Location.CompareTo(other.Location);
            if (result != 0)
            {
                return result;
            }

            if (VisualColumn < 0 || other.VisualColumn < 0)
            {
                return 0;
            }

            return VisualColumn.CompareTo(other.VisualColumn);
        }

        public bool Equals(TextViewPosition other)
        {
            return Line == other.Line && Column == other.Column && VisualColumn == other.VisualColumn;
        }

        public override bool Equals(object obj)
        {
            return obj is TextViewPosition other && Equals(other);
        }

        public override int GetHashCode()
        {
            return unchecked(Line * 397 ^ Column * 31 ^ VisualColumn);
        }

        public static bool operator ==(TextViewPosition left, TextViewPosition right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(TextViewPosition left, TextViewPosition right)
        {
            return !left.Equals(right);
        }

        public override string ToString()
        {
            return string.Format("[TextViewPosition Line={0} Column={1} VisualColumn={2}]", Line, Column, VisualColumn);
        }
    }
}
