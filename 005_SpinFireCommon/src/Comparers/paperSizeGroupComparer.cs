/*
 * Sorts paper sizes by the name of their Kind, compared ordinally and ignoring case, so sizes of
 * one kind sit together; a null sorts first, and Instance is the only object because the
 * constructor is private.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Windows;
namespace SpinFire.Common.Comparers
{
    public sealed class PaperSizeGroupComparer : IComparer<PaperSize>
    {
        public static readonly PaperSizeGroupComparer Instance = new PaperSizeGroupComparer();

        public int Compare(PaperSize x, PaperSize y)
        {
            if (ReferenceEquals(x, y)) return 0;
            if (x is null) return -1;
            if (y is null) return 1;

            return string.Compare(GetGroupKey(x), GetGroupKey(y), StringComparison.OrdinalIgnoreCase);
        }

        private static string GetGroupKey(PaperSize p)
        {
            // The enum member name is the key, so A4 sorts before Letter.
            return p.Kind.ToString();
        }

        private PaperSizeGroupComparer() { }
    }
}
